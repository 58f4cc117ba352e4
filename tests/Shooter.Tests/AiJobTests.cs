using System;
using System.IO;
using System.Linq;
using Jalrinor.Cs;
using Jalrinor.Excel;
using jalriNor.Net;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The AI beyond the plain soldiers: a teammate, the hostage, the boss, the UAV and the convoy, each mission opened through ShooterData and played from its ready screen.</summary>
public class AiJobTests : EngineFixture
{
    static string State()
    {
        return SingletonScript<ShooterUIManager>.Instance.currentState.Key();
    }

    /// <summary>A player with the tutorials done, the mission opened and the weapons strong enough for it, starts it from its ready screen.</summary>
    static MissionInfo StartMission(string id)
    {
        Engine.Placeholders = true;
        PlayerPrefs.SetInt(GameContext.TUTORIALS_ALL, 0);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        // The daily reward panel is closed before the mission menus are used.
        Run("frames 60", "click dailyreward_01_close01", "frames 30");
        ShooterData data = ShooterData.Instance;
        MissionInfo mission = data.GetDataItem<MissionInfo>(id);
        // A locked mission could not be started from its ready screen.
        mission.is_locked = false;
        data.Weapon1().power_init = data.Weapon2().power_init = 2000;
        // a downloaded chapter's mission: its pack is there
        Directory.CreateDirectory(DownloadManager.DIR);
        if (!string.IsNullOrEmpty(mission.pkg_name)) File.WriteAllBytes(DownloadManager.DIR + mission.pkg_name, new byte[1]);
        SingletonScript<ShooterUIManager>.Instance.Next("STATE_LEVEL", mission);
        Engine.Frames(30);
        // Several missioninfo_01_btn201 buttons can exist; only the one whose NGUIClick holds this
        // mission opens it.
        GameObject button = Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>()
            .First(go => go.name == "missioninfo_01_btn201" && go.GetComponent<NGUIClick>().obj == mission);
        UICamera.Notify(button, "OnClick", null);
        Run("frames 30", "click ready_01_start01", "frames 300");
        Assert.Equal(mission.mission_scene, Application.loadedLevelName);
        return mission;
    }

    static T Spawned<T>(string name) where T : AbsCombatantController
    {
        // Null until that combatant has spawned, so it serves as a wait condition for Fire.
        return Object.FindObjectsOfType(typeof(T)).Cast<T>().FirstOrDefault(c => c.name == name);
    }

    static void Fire(Func<bool> until, bool aimAtEnemies = true)
    {
        // aim at an enemy (else straight ahead), then hold the trigger for five seconds at a time
        for (int i = 0; i < 60 && !until(); i++)
        {
            // The hostage is left out so the aim never turns to it.
            AbsCombatantController enemy = GameCommander.Instance.Enemies(ShooterCamp.SELF).FirstOrDefault(e => !(e is AIHostageController) && e.CurrentEnum != CombatantStateType.Die);
            if (aimAtEnemies && enemy != null) AimAt(enemy.transform.position);
            Run("press war_01_fire_01", "frames 5", "press war_01_fire_01");
            for (int j = 0; j < 15 && !until(); j++) Run("frames 10");
            Run("release war_01_fire_01", "frames 2");
            if (GameManager.Instance.inputController is InputSoldierController) Run("press war_01_crouch_01", "frames 30"); // down again to turn the aim
        }
        // Fails the test when 60 rounds were not enough.
        Assert.True(until());
    }

    [Fact]
    public void ATeammateAtItsCoverTakesAnEnemyAsTargetAndKillsItWhileThePlayerHoldsFire()
    {
        StartMission("MissionInfo_15"); // its terrain, the fourth desert, holds a teammate
        TeammateSoldierController teammate = (TeammateSoldierController)Object.FindObjectOfType(typeof(TeammateSoldierController));
        // Waits up to 90 seconds for the first kill.
        for (int i = 0; i < 90 && GameContext.Instance.og_enemy_killed == 0; i++) Run("wait 1");
        Assert.True(GameContext.Instance.og_enemy_killed > 0);
        // No shot from the player, so the kill is the teammate's.
        Assert.Equal(0, GameContext.Instance.og_shot_count);
        Assert.Same(AbsSingletonBlindageGroup<TeammateBlindageGroup>.Instance.defaultBlindage, teammate.blindage);
        Assert.IsType<AISoldierController>(teammate.Target);
        Assert.Contains(Object.FindObjectsOfType(typeof(AISoldierController)).Cast<AISoldierController>(), c => c.CurrentEnum == CombatantStateType.Die);
    }

    [Fact]
    public void ShootingTheHostageLosesTheRescueMission()
    {
        StartMission("MissionInfo_21");
        AIHostageController hostage = Spawned<AIHostageController>("AIInfo_99");
        Fire(() => hostage.CurrentEnum == CombatantStateType.Die, false); // straight ahead, where it stands
        Assert.Equal("Hostage", GameContext.Instance.GetKv<string>("tmp_event_trigger", ""));
        Assert.False(GameManager.Instance.gameTimer.isRunning);
        Run("wait 40");
        Assert.Equal("STATE_LOSE", State());
        Assert.Equal("Hostage has been killed", SingletonScript<UIToaster>.Instance.toastLabel.text);
    }

    [Fact]
    public void TheBomberLetBePlantsHisChargeAndItBlowsUpTheDefuseMissionFifteenSecondsLater()
    {
        StartMission("MissionInfo_41");
        AISoldierController bomber = Spawned<AISoldierController>("AIInfo_197");
        // The bomber must start planting within 10 seconds.
        for (int i = 0; i < 10 && bomber.CurrentEnum != CombatantStateType.TNT; i++) Run("wait 1");
        Assert.Equal(CombatantStateType.TNT, bomber.CurrentEnum);
        // 14 seconds after planting the timer still runs and by 16 it has stopped, which places
        // the blast at about fifteen seconds.
        Run("wait 14");
        Assert.True(GameManager.Instance.gameTimer.isRunning);
        Run("wait 2");
        Assert.Equal("TNT", GameContext.Instance.GetKv<string>("tmp_event_trigger", ""));
        Assert.False(GameManager.Instance.gameTimer.isRunning);
        Assert.Equal("Bomb was detonated", SingletonScript<UIToaster>.Instance.toastLabel.text);
    }

    [Fact]
    public void TheBossComesWithItsWarningAfterTheFirstGroupAndTakesACoverOfItsOwn()
    {
        StartMission("MissionInfo_05");
        UIPanel warning = GameObjectPool.Instance.FindComponent<UIPanel>("warningpanel");
        Assert.False(warning.enabled);
        // The boss spawns only after the first group falls, so the player fires until it appears.
        Fire(() => Spawned<BossSoldierController>("AIInfo_26") != null);
        BossSoldierController boss = Spawned<BossSoldierController>("AIInfo_26");
        // Two frames for the warning panel to show.
        Run("frames 2");
        Assert.True(warning.enabled);
        // from its spawn point the boss goes to a cover of its own group, not the spawn point's
        Assert.Equal("Point_03", boss.Info.spawn_id);
        Assert.Contains(boss.CurrentBlindage, AbsSingletonBlindageGroup<BossBlindageGroup>.Instance.blindages);
        // The warning must be gone within 6 seconds.
        Run("wait 6");
        Assert.False(warning.enabled);
    }

    [Fact]
    public void TheUavComesOnTheSecondInfantryKillAndTakesTheCoverOfItsPoint()
    {
        StartMission("MissionInfo_03");
        Fire(() => Spawned<AIUavController>("AIInfo_17") != null);
        Assert.True(GameContext.Instance.GetKv<int>("group_2_killed", 0) >= 2);
        AIUavController uav = Spawned<AIUavController>("AIInfo_17");
        Run("wait 1");
        // it flew to the cover of its point and fights there in the enemies' camp
        Assert.Equal("Point_05", ((Component)uav.CurrentBlindage).name);
        Assert.NotEqual(CombatantStateType.Goto, uav.CurrentEnum);
        Assert.Contains(uav, GameObjectPool.Instance.FindComponent<AICampCommander>("_GameCommander").combatants);
    }

    [Fact]
    public void TheConvoyDrivesInDropsItsInfantryThatTheGatlingKillsAndWearsDownTheGunnerTillTheMissionIsLost()
    {
        StartMission("MissionInfo_03");
        InputCarrierController gunner = (InputCarrierController)GameManager.Instance.inputController;
        Assert.True(GameManager.Instance.gameTimer.isRunning);
        Run("wait 2");
        AICarrierController carrier = Spawned<AICarrierController>("AIInfo_13");
        // The convoy starts at its full 1500 hp, before any fire.
        Assert.Equal(1500, carrier.characterInfo.currentHp);
        Fire(() => GameContext.Instance.GetKv<int>("group_2_killed", 0) >= 1);
        Assert.Equal("AIInfo_13", GameContext.Instance.GetKv<string>("carrier_gen", ""));
        // the gunner who stops firing is worn down by the convoy's gun till the mission is lost
        for (int i = 0; i < 40 && State() != "STATE_LOSE"; i++) Run("wait 10");
        // Below its "HP" value, so the convoy's gun did hit the gunner.
        Assert.True(gunner.characterInfo.currentHp < gunner.Get<int>("HP"));
        Assert.Equal("STATE_LOSE", State());
    }
}

using System.Linq;
using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;
using Xunit;

/// <summary>The player's combat in a mission, from the playing screen's buttons: on foot, the skills, the oil drum, bullet time, the carrier's shield.</summary>
public class CombatJobTests : EngineFixture
{
    static ItemInfo Item(string id) { return ShooterData.Instance.GetItemInfo(id); }

    static AbsCombatantController[] Enemies() { return GameCommander.Instance.Enemies(ShooterCamp.SELF).Cast<AbsCombatantController>().ToArray(); }

    /// <summary>A player with the main-menu tutorials done, on the main menu.</summary>
    static void Boot()
    {
        InputSoldierController.ForceHit(false);
        Engine.Placeholders = true;
        PlayerPrefs.SetInt(GameContext.TUTORIALS_ALL, 0);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        // The daily reward dialog opens after boot and has to be closed before the main menu takes
        // clicks.
        Run("frames 60", "click dailyreward_01_close01", "frames 30");
    }

    /// <summary>The first mission started from its ready screen (its mission dialog closed): the player in hand.</summary>
    static InputSoldierController StartFirstMission()
    {
        Boot();
        // positiveBtn closes the mission dialog. The 270 frames let the mission reach its playing
        // state.
        Run("click mainmenu_01_mission01", "frames 30", "click missioninfo_01_btn201", "frames 30", "click ready_01_start01", "frames 30", "click positiveBtn", "frames 270");
        Assert.Equal("STATE_PLAYING", SingletonScript<ShooterUIManager>.Instance.currentState.Key());
        return (InputSoldierController)GameManager.Instance.inputController;
    }

    /// <summary>A later mission, opened and started by a player whose weapons (an AK-47, a Barrett M82) are strong enough to go in.</summary>
    static void StartStrongerMission(string id)
    {
        Boot();
        GameContext.Instance.player_weapon1 = "WeaponInfo_03";
        GameContext.Instance.player_weapon2 = "WeaponInfo_04";
        MissionInfo mission = ShooterData.Instance.GetDataItem<MissionInfo>(id);
        mission.is_locked = false;
        // The change is written back so the main menu shows the mission unlocked.
        ShooterData.Instance.Update(mission);
        Run("click mainmenu_01_mission01", "frames 30");
        // Several buttons share this name. The one bound to this mission is found by its NGUIClick
        // object and clicked directly.
        GameObject button = Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().First(g => g.name == "missioninfo_01_btn201" && g.GetComponent<NGUIClick>().obj == mission);
        UICamera.Notify(button, "OnClick", null);
        Run("frames 30", "click ready_01_start01", "frames 300");
    }

    [Fact]
    public void OnFootThePlayerAimsByDragFiresHidesReloadsRunsBetweenCoversAndZoomsWithTheSniper()
    {
        InputSoldierController player = StartFirstMission();
        Assert.Equal("WeaponInfo_01", player.weapon.weaponInfo.ID);
        Assert.Equal(30, player.weapon.weaponInfo.currentCart); // the enemies' rifles of the same row don't empty the player's clip
        Camera camera = GameObjectPool.Instance.FindComponent<Camera>("PlayerCamera");
        Run("drag player_drag 100 -50", "frames 5");
        Assert.True(camera.transform.eulerAngles.y > 0 && camera.transform.eulerAngles.x > 0); // right and down

        // a wide drag turns the aim off the enemies ahead as far as the cover lets it: a burst there misses them
        AbsCombatantController ahead = Enemies().Single(e => e.transform.position.x == 0);
        int[] hp = Enemies().Select(e => e.characterInfo.currentHp).ToArray();
        Run("drag player_drag 2000 0", "wait 1", "press war_01_fire_01", "frames 30");
        Assert.Equal(CombatantStateType.Aim, player.CurrentEnum);
        Assert.IsType<AimAction>(CameraAction.Instance.currentAction);
        // At 37 px a degree, 2000 px would be about 54 degrees. The cover holds the aim at 40.
        Assert.Equal(40f, camera.transform.eulerAngles.y, 0);
        // The earlier press only raised the player to aim. This held press fires the burst, and
        // crouch goes back behind cover.
        Run("press war_01_fire_01", "frames 20", "release war_01_fire_01", "frames 10", "press war_01_crouch_01", "frames 30");
        Assert.True(player.weapon.weaponInfo.currentCart < 30);
        // Every enemy keeps its starting hp: the burst hit none of them.
        Assert.Equal(hp, Enemies().Select(e => e.characterInfo.currentHp));
        Assert.Equal(CombatantStateType.Crouch, player.CurrentEnum);
        Assert.IsType<IdleAction>(CameraAction.Instance.currentAction);
        // dragged back onto the one straight ahead, the next burst hits it
        AimAt(ahead.transform.position);
        Run("press war_01_fire_01", "frames 5", "press war_01_fire_01", "frames 20", "release war_01_fire_01", "frames 10", "press war_01_crouch_01", "frames 30");
        Assert.True(ahead.characterInfo.currentHp < hp.Max());
        Run("press war_01_reload_01", "frames 5");
        Assert.Equal(CombatantStateType.Reload, player.CurrentEnum);
        // The reload ends within the 3 s, refills the clip and returns the player to the cover.
        Run("wait 3");
        Assert.Equal(30, player.weapon.weaponInfo.currentCart);
        Assert.Equal(CombatantStateType.Crouch, player.CurrentEnum);

        // the covers on the left and right
        Run("press war_01_btn52", "wait 2");
        Assert.Equal("playerBlindage1", player.blindage.name);
        Assert.Equal(-3f, player.transform.position.x, 2);
        Run("press war_01_btn51", "wait 2", "press war_01_btn51", "wait 2");
        Assert.Equal("playerBlindage3", player.blindage.name);
        Assert.Equal(3f, player.transform.position.x, 2);

        // the second weapon is the sniper rifle: aiming with it zooms in, a shot takes one round
        Run("press war_01_change_01", "wait 2");
        Assert.Equal("WeaponInfo_02", player.weapon.weaponInfo.ID);
        Run("press war_01_fire_01", "frames 30");
        Assert.IsType<SniperAction>(CameraAction.Instance.currentAction);
        Assert.Equal(SingletonScript<ShooterGameTricker>.Instance.sniperFov, camera.fieldOfView, 0); // zoomed in from the idle view's 30
        Run("press war_01_fire_01", "frames 5", "release war_01_fire_01", "frames 30");
        Assert.Equal(4, player.weapon.weaponInfo.currentCart);
        Run("press war_01_crouch_01", "frames 30");
        Assert.IsType<IdleAction>(CameraAction.Instance.currentAction);
    }

    [Fact]
    public void StandingAndInTheScopeADragTurnsTheShot()
    {
        StartFirstMission();
        AbsCombatantController ahead = Enemies().Single(e => e.transform.position.x == 0);
        int[] hp = Enemies().Select(e => e.characterInfo.currentHp).ToArray();
        // standing, a drag of 40 degrees (37 px each) off the enemies: the burst misses them; dragged back, it hits the one ahead
        Run("press war_01_fire_01", "frames 30", "drag player_drag 1480 0", "frames 10", "press war_01_fire_01", "frames 10", "release war_01_fire_01");
        Assert.Equal(hp, Enemies().Select(e => e.characterInfo.currentHp));
        Run("drag player_drag -1480 0", "frames 10", "press war_01_fire_01", "frames 3", "release war_01_fire_01");
        int left = ahead.characterInfo.currentHp;
        Assert.True(left < hp.Max());
        // the M24 looks through its scope, where a degree takes 113 px: the same off and back
        Run("press war_01_change_01", "wait 2", "drag player_drag 4520 0", "frames 30", "press war_01_fire_01", "frames 5", "release war_01_fire_01");
        Assert.IsType<SniperAction>(CameraAction.Instance.currentAction);
        // The shot from the scope, turned off the enemies, leaves the one ahead untouched.
        Assert.Equal(left, ahead.characterInfo.currentHp);
        Run("drag player_drag -4520 0", "frames 30", "press war_01_fire_01", "frames 5", "release war_01_fire_01");
        Assert.True(ahead.characterInfo.currentHp < left);
    }

    [Fact]
    public void TheSkillButtonsThrowAGrenadeHealAndCallABomberEachFromItsStockWhenReady()
    {
        InputSoldierController player = StartFirstMission();
        AbsCombatantController[] first = Enemies();
        Run("click war_01_item_bg_02", "wait 3");
        Assert.Equal(2, Item("SkillInfo_02").count);
        // at their spawn point, through GameManager.GrenadeExplode: each loses the thrower's power and counts as a grenade kill
        Assert.All(first, e => Assert.Equal(CombatantStateType.Die, e.CurrentEnum));
        Assert.All(first, e => Assert.Equal(e.characterInfo.hp - player.Get<int>(ValueDict.POWER), e.characterInfo.currentHp));
        Assert.Equal(first.Length, GameContext.Instance.st_grenade_kill);
        Run("click war_01_item_bg_02", "wait 1");
        Assert.Equal(2, Item("SkillInfo_02").count);                                 // cooling down: not thrown

        player.characterInfo.currentHp = 100;
        Run("click war_01_item_bg_01", "frames 2");
        Assert.Equal(100 + 300, player.characterInfo.currentHp);                     // 30 % of 1000
        Assert.Equal(2, Item("SkillInfo_01").count);

        // The next enemies appear once the first wave is down.
        Run("wait 2");
        AbsCombatantController[] next = Enemies();
        Assert.NotEmpty(next);
        Run("click war_01_item_bg_03", "wait 3");
        Assert.Equal(0, Item("SkillInfo_03").count);
        Assert.All(next, e => Assert.Equal(CombatantStateType.Die, e.CurrentEnum));
    }

    [Fact]
    public void ShootingTheOilDrumOfTheSecondMissionBlowsUpTheEnemiesAroundIt()
    {
        // a high-tier device: the low tier leaves the drums out
        HighTier();
        StartStrongerMission("MissionInfo_02");
        Assert.Equal("Terrain_City_1-City_3", Application.loadedLevelName);
        OilDrumController drum = (OilDrumController)Object.FindObjectOfType(typeof(OilDrumController));
        AbsCombatantController[] enemies = Enemies();
        Assert.Equal(3, enemies.Length);

        // three rounds into the drum before its soldiers: it explodes
        Run("press war_01_fire_01", "frames 5", "press war_01_fire_01");
        while (drum.gameObject.activeSelf) Run("frames 1");
        Assert.Equal(3, GameContext.Instance.og_shot_count);
        Assert.All(enemies, e => Assert.Equal(CombatantStateType.Die, e.CurrentEnum));
    }

    [Fact]
    public void OnTheHighTierTheLastKillFliesInBulletTimeAndTheWinScreenFollowsInTheCodesRealSeconds()
    {
        HighTier();
        StartFirstMission();
        // At most 30 bursts, stopping as soon as bullet time begins.
        for (int i = 0; i < 30 && Object.FindObjectOfType<BulletTime>() == null; i++) BurstAtAnEnemy();
        Assert.NotNull(Object.FindObjectOfType<BulletTime>()); // the last enemy's shot

        // slow motion through the flight (4.3 s), then the win's delays: 0.3 s, 2 s, 4.2 s (the player's win animation), 1 s
        Run("wait 13");
        // All six of the first mission's enemies are down.
        Assert.Equal(6, GameContext.Instance.og_enemy_killed);
        Assert.Equal("STATE_RATE", SingletonScript<ShooterUIManager>.Instance.currentState.Key()); // over the win screen
    }

    [Fact]
    public void TheCarriersShieldTakesMostOfTheDamageForItsTimeThenCoolsDown()
    {
        StartStrongerMission("MissionInfo_03");
        InputCarrierController carrier = (InputCarrierController)GameManager.Instance.inputController;
        Run("press war_01_shield_01", "frames 5");
        int hp = carrier.characterInfo.currentHp;  // read just before each hit: the enemy vehicles fire too
        new IntOperator(ValueDict.CURRENT_HP, -100, ValueType.Value, new object[] { carrier }).Operate(carrier);
        // The 20 the shield lets through comes out as a float just under 20, so the cut gives 19.
        Assert.Equal(hp - 19, carrier.characterInfo.currentHp);  // 80 % off, the float product cut to an int
        Run("wait 3", "press war_01_shield_01", "frames 5");     // down again, and cooling down for 15 s
        hp = carrier.characterInfo.currentHp;
        new IntOperator(ValueDict.CURRENT_HP, -100, ValueType.Value, new object[] { carrier }).Operate(carrier);
        // With the shield down the whole 100 lands.
        Assert.Equal(hp - 100, carrier.characterInfo.currentHp);
    }
}

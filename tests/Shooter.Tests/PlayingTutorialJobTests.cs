using Jalrinor.Cs;
using Jalrinor.Excel;
using UnityEngine;
using Xunit;

public class PlayingTutorialJobTests : EngineFixture
{
    static string Step()
    {
        PlayingTutorialManager manager = PlayingTutorialManager.sInstance;
        return manager.currentTutorial == null ? null : manager.currentTutorial.GetType().Name;
    }

    static float[] EnemyStats()
    {
        CharacterInfo first = GameCommander.Instance.Enemies(Camp.Camp0)[0].characterInfo, second = GameCommander.Instance.Enemies(Camp.Camp0)[1].characterInfo;
        return new[] { first.rage, first.power, second.rage, second.power };
    }

    /// <summary>A player who went through the main-menu tutorials starts that mission (unlocked) from its row of the mission list.</summary>
    static void StartMission(string id, int row)
    {
        Engine.Placeholders = true;
        PlayerPrefs.SetInt(GameContext.TUTORIALS_MISSION, 1);
        PlayerPrefs.SetInt(GameContext.TUTORIALS_UPGRADE, 1);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        Player.Run("frames 60");
        ShooterData.Instance.GetDataItem<MissionInfo>(id).is_locked = false;
        foreach (string line in new[] { "click dailyreward_01_close01", "frames 30", "click mainmenu_01_mission01", "frames 30",
            "click missioninfo_01_btn201#" + row, "frames 30", "click ready_01_start01", "frames 30", "click positiveBtn", "frames 270" })
            Player.Run(line);
    }

    [Fact]
    public void ANewPlayersFirstMissionTeachesEachControlStepByStepAndIsSavedDone()
    {
        // a new player who went through the main-menu tutorials: the in-game ones are still to do; a high-tier device, whose enemies use skills
        HighTier();
        StartMission("MissionInfo_01", 1);
        Assert.Equal("NormalDrag", Step()); // the welcome waited 3 s after the start
        Assert.StartsWith("Touch & drag", UIGuider.Instance.guideContent.text);

        // each step ends on the input it shows (the guides are copies of the buttons), then the next starts
        string[][] steps =
        {
            new[] { "drag blackBg 5 0", "wait 6", "NormalStandUp" },
            new[] { "click war_01_fire_01_guide", "wait 1", "NormalFire" },
            new[] { "press war_01_fire_01_guide", "wait 2", "release war_01_fire_01_guide", "NormalCrouch" },
            new[] { "click war_01_crouch_01_guide", "NormalReload" },
            new[] { "wait 1", "click war_01_reload_01_guide", "wait 8", "NormalSkill" },
            new[] { "click war_01_item_bg_01_guide", "NormalMove" },
            new[] { "click war_01_btn51_guide", "wait 1", "NormalChangeWeapon" }, // tapped at once, before the step's pause
            new[] { "wait 3", "click war_01_change_01_guide", "NormalSniperDrag" },
            new[] { "drag blackBg 5 0", "wait 6", "NormalSniperAim" },
            new[] { "click war_01_fire_01_guide", "wait 1", "NormalSniperFire" },
            new[] { "press war_01_fire_01_guide", "wait 2", "release war_01_fire_01_guide", "NormalSniperCrouch" },
        };
        InputSoldierController player = (InputSoldierController)GameManager.Instance.inputController;
        float[] stats = null;
        foreach (string[] step in steps)
        {
            Assert.Equal(0, PlayerPrefs.GetInt(GameContext.TUTORIALS_PLAYING));
            int hp = player.characterInfo.currentHp;
            if (Step() == "NormalReload") stats = EnemyStats();
            for (int i = 0; i < step.Length - 1; i++) Player.Run(step[i]);
            Assert.Equal(step[step.Length - 1], Step());
            // "Grenade incoming!": the second enemy throws with its rage and power raised (to 250), and has its own back as the step ends
            // (its grenades, 20 m away, land after that, and hurt by its own power); then the heal pack the next step points at
            if (Step() == "NormalSkill") Assert.True(player.characterInfo.currentHp < hp);
            if (Step() == "NormalSkill") Assert.Equal(stats, EnemyStats());
            if (Step() == "NormalMove") Assert.True(player.characterInfo.currentHp > hp);
            if (Step() == "NormalChangeWeapon") Assert.Equal(1f, Time.timeScale);
        }
        Assert.Equal(2, GameContext.Instance.og_enemy_killed); // the two fire steps each ended on a kill
        Player.Run("wait 1");
        Player.Run("click war_01_crouch_01_guide");

        Assert.Null(Step());
        Assert.Equal(1, PlayerPrefs.GetInt(GameContext.TUTORIALS_PLAYING));
        Assert.True(GameManager.Instance.gameTimer.isRunning);
    }

    [Fact]
    public void TheConvoysTutorialLeavesTheGameRunningWhenTheShieldIsTappedAsItShows()
    {
        StartMission("MissionInfo_03", 3);
        foreach (string line in new[] { "wait 5", "drag blackBg 5 0", "wait 3", "press war_01_fire_01_guide", "wait 4", "release war_01_fire_01_guide", "wait 1.1" })
            Player.Run(line);
        Assert.Equal("GatlingShield", Step()); // its guide shown 5 s after the fire was held, the pause due at 5.5 s

        Player.Run("click war_01_shield_01_guide");
        Player.Run("wait 3");

        Assert.Null(Step());
        Assert.Equal(1, PlayerPrefs.GetInt(GameContext.TUTORIALS_PLAYING_GATLING));
        Assert.Equal(1f, Time.timeScale);
    }
}

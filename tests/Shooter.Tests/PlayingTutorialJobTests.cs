using Jalrinor.Cs;
using UnityEngine;
using Xunit;

public class PlayingTutorialJobTests : EngineFixture
{
    /// <summary>
    /// Null when no tutorial is running, otherwise the type name of the current step.
    /// </summary>
    static string Step()
    {
        PlayingTutorialManager manager = PlayingTutorialManager.sInstance;
        return manager.currentTutorial == null ? null : manager.currentTutorial.GetType().Name;
    }

    [Fact]
    public void ANewPlayersFirstMissionTeachesEachControlStepByStepAndIsSavedDone()
    {
        // a new player who went through the main-menu tutorials: the in-game ones are still to do; a high-tier device, whose enemies use skills
        HighTier();
        Engine.Placeholders = true;
        // TUTORIALS_PLAYING is left unset: it reads 0 through every step and 1 only once the last
        // one is done.
        PlayerPrefs.SetInt(GameContext.TUTORIALS_MISSION, 1);
        PlayerPrefs.SetInt(GameContext.TUTORIALS_UPGRADE, 1);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        foreach (string line in new[] { "frames 60", "click dailyreward_01_close01", "frames 30", "click mainmenu_01_mission01", "frames 30",
            "click missioninfo_01_btn201", "frames 30", "click ready_01_start01", "frames 30", "click positiveBtn", "frames 270" })
            Player.Run(line);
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
            new[] { "wait 1", "click war_01_btn51_guide", "NormalChangeWeapon" },
            new[] { "wait 3", "click war_01_change_01_guide", "NormalSniperDrag" },
            new[] { "drag blackBg 5 0", "wait 6", "NormalSniperAim" },
            new[] { "click war_01_fire_01_guide", "wait 1", "NormalSniperFire" },
            new[] { "press war_01_fire_01_guide", "wait 2", "release war_01_fire_01_guide", "NormalSniperCrouch" },
        };
        InputSoldierController player = (InputSoldierController)GameManager.Instance.inputController;
        foreach (string[] step in steps)
        {
            Assert.Equal(0, PlayerPrefs.GetInt(GameContext.TUTORIALS_PLAYING));
            // Read at the start of each step, so the health checks below measure only that step.
            int hp = player.characterInfo.currentHp;
            // Every entry but the last is an input; the last names the step expected next.
            for (int i = 0; i < step.Length - 1; i++) Player.Run(step[i]);
            Assert.Equal(step[step.Length - 1], Step());
            // "Grenade incoming!": the second enemy's grenade, its power lowered to 250; then the heal pack the next step points at
            if (Step() == "NormalSkill") Assert.True(hp - player.characterInfo.currentHp >= 250);
            // The heal pack raises health above what it was when the step started.
            if (Step() == "NormalMove") Assert.True(player.characterInfo.currentHp > hp);
        }
        Assert.Equal(2, GameContext.Instance.og_enemy_killed); // the two fire steps each ended on a kill
        // After the last listed step, the crouch guide closes the tutorial.
        Player.Run("wait 1");
        Player.Run("click war_01_crouch_01_guide");

        Assert.Null(Step());
        Assert.Equal(1, PlayerPrefs.GetInt(GameContext.TUTORIALS_PLAYING));
        Assert.True(GameManager.Instance.gameTimer.isRunning);
    }
}

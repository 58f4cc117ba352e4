using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using UnityEngine;
using Xunit;

public class MissionJobTests : EngineFixture
{
    /// <summary>
    /// Key of the UI manager's current state; the tests compare it with names such as
    /// "STATE_PLAYING".
    /// </summary>
    static string State()
    {
        return SingletonScript<ShooterUIManager>.Instance.currentState.Key();
    }

    /// <summary>From the ready screen: the start button, the mission dialog, the loading and terrain scenes, the game started.</summary>
    static void StartMission()
    {
        Run("click ready_01_start01", "frames 30", "click positiveBtn", "frames 270");
        Assert.Equal("Terrain_Cargo_1-Cargo_3", Application.loadedLevelName);
        Assert.True(GameManager.Instance.gameTimer.isRunning);
        Assert.Equal("STATE_PLAYING", State());
    }

    /// <summary>Aim at an enemy, then hold the trigger: the enemies come in groups to their spawn points ahead of the camera.</summary>
    static void Win()
    {
        // At most 30 bursts, so a run whose shots keep missing fails on the count below instead of
        // looping forever; it stops as soon as the sixth kill is in.
        for (int i = 0; i < 30 && GameContext.Instance.og_enemy_killed < 6; i++) BurstAtAnEnemy();
        Assert.Equal(6, GameContext.Instance.og_enemy_killed);
        // The states asserted after Win() are read only after this wait.
        Run("wait 10");
    }

    /// <summary>The player boots with the main-menu tutorials done and opens the first mission's ready screen.</summary>
    static void ReadyScreen()
    {
        InputSoldierController.ForceHit(false);
        Engine.Placeholders = true;
        PlayerPrefs.SetInt(GameContext.TUTORIALS_ALL, 0);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        Run("frames 60", "click dailyreward_01_close01", "frames 30", "click mainmenu_01_mission01", "frames 30", "click missioninfo_01_btn201", "frames 30");
    }

    [Fact]
    public void APausedMissionQuitLeavesAWorkingReadyScreen()
    {
        ReadyScreen();
        StartMission();
        Run("click war_01_pause_01", "frames 30", "click pause_01_btn03", "frames 200");
        Assert.Equal(R.Scene.ShooterMain, Application.loadedLevelName);
        Assert.Equal("STATE_READY", State());
        // the back key to the mission list, and the mission started again for one energy
        Run("key Escape", "frames 30");
        Assert.Equal("STATE_LEVEL", State());
        // Read back on the mission list, before the start, so the difference below counts only
        // this one start.
        int energy = ShooterData.Instance.GetEnergyInfo().count;
        Run("click missioninfo_01_btn201", "frames 30");
        StartMission();
        Assert.Equal(energy - 1, ShooterData.Instance.GetEnergyInfo().count);
    }

    [Fact]
    public void TheFirstMissionIsLostByDeathThenOnTimeOutThenWonTwiceToALevelUpAndTheNextMission()
    {
        ReadyScreen();
        StartMission();
        Timer timer = GameManager.Instance.gameTimer;

        Run("click war_01_pause_01", "frames 30");
        Assert.Equal("STATE_PAUSE", State());
        float paused = timer.CurrentTime;
        Run("frames 30");
        // A paused timer does not advance, and once resumed it runs again from where it stopped.
        Assert.Equal(paused, timer.CurrentTime);
        Run("click pause_01_btn01", "frames 30");
        Assert.Equal("STATE_PLAYING", State());
        Assert.True(timer.CurrentTime > paused);

        // a passive player, down to 300 of its 1000 HP, is killed by the enemies long before the time is out
        InputSoldierController player = (InputSoldierController)GameManager.Instance.inputController;
        player.characterInfo.currentHp = 300;
        // At most 40 waits of 10, so a player who somehow survives fails the assert below instead
        // of hanging the test.
        for (int i = 0; i < 40 && State() != "STATE_LOSE"; i++) Run("wait 10");
        Assert.Equal("STATE_LOSE", State());
        Assert.True(player.characterInfo.currentHp <= 0);
        Assert.True(timer.CurrentTime < timer.targetTime);
        Assert.False(timer.isRunning);
        MissionInfo mission = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying").missionInfo;
        Assert.Equal(mission.taskInfos[0].name, GameObjectPool.Instance.FindComponent<UILabel>("lose_01_txt01").text); // the tasks not done

        // retried from the lose screen, the mission shortened through its MissionInfo before the start: the time runs out first
        float time = mission.time;
        // Set before the click because the timer's target is taken when the mission starts;
        // restored right after the start so later starts in this test get the mission's own time.
        mission.time = 10f;
        Run("frames 60", "click lose_01_btn01", "frames 300");
        Assert.Equal("Terrain_Cargo_1-Cargo_3", Application.loadedLevelName);
        Assert.Equal("STATE_PLAYING", State());
        mission.time = time;
        // Re-read after the retry instead of keeping the timer and player of the first play.
        timer = GameManager.Instance.gameTimer;
        player = (InputSoldierController)GameManager.Instance.inputController;
        Assert.Equal(20f, timer.targetTime); // the low tier doubles the mission's time
        // Five seconds past the target: the timer stops at its target exactly, as the next asserts
        // show.
        Run("wait " + (timer.targetTime + 5));
        Assert.Equal("STATE_LOSE", State());
        Assert.Equal(timer.targetTime, timer.CurrentTime);
        Assert.True(player.characterInfo.currentHp > 0);
        Run("frames 60", "click lose_01_btn02", "frames 200");
        Assert.Equal(R.Scene.ShooterMain, Application.loadedLevelName);
        Assert.Equal("STATE_READY", State());

        StartMission();
        Win();
        Assert.Equal("STATE_RATE", State()); // the first win asks for a rating over the win screen
        Run("click closeBtn", "frames 30");
        Assert.Equal("STATE_WIN", State());
        Assert.False(GameManager.Instance.gameTimer.isRunning);
        ShooterData data = ShooterData.Instance;
        Assert.True(data.GetDataItem<MissionInfo>("MissionInfo_01").isTried);
        Assert.False(data.GetDataItem<MissionInfo>("MissionInfo_02").is_locked);
        Assert.Equal(2, data.GetMissionStarCount()); // won with full health, no headshots

        // retried from the win screen and won again: the experience of the two wins (60 each) passes level 1's 100
        Assert.Equal(new[] { 60, 1 }, new[] { GameContext.Instance.player_exp, GameContext.Instance.player_level });
        // Gold read before the retry, so the difference below is only what the second win brings.
        int gold = data.GetItemInfo(ShooterData.ID_GOLD).count;
        Run("frames 60", "click win_01_btn03", "frames 300");
        Assert.Equal("STATE_PLAYING", State());
        Assert.Equal("MissionInfo_01", GameManager.Instance.playingSceneParam.missionInfo.ID);
        Win();
        Assert.Equal("STATE_LEVELUP", State());
        // 60 + 60 = 120 experience, level 2, and 1000 HP raised to 1050 by the level-up.
        Assert.Equal(new[] { 120, 2, 1050 }, new[] { GameContext.Instance.player_exp, GameContext.Instance.player_level, GameContext.Instance.player_hp });
        Assert.Equal(gold + 6, data.GetItemInfo(ShooterData.ID_GOLD).count); // level 2's reward: 6 gold
        Assert.Equal("+ 6", GameObjectPool.Instance.FindComponent<LevelupAdapter>("_UI").rewardCount.text);
        Run("click levelup_01_btn01", "frames 30");
        Assert.Equal("STATE_WIN", State());

        Run("frames 60", "click win_01_btn01", "frames 300");
        Assert.Equal(R.Scene.ShooterMain, Application.loadedLevelName);
        Assert.Equal("STATE_READY", State());
        // The ready screen now holds the second mission, unlocked by the first win.
        Assert.Equal("MissionInfo_02", ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying").missionInfo.ID);
    }
}

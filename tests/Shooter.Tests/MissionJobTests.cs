using Jalrinor.Cs;
using Jalrinor.Tasks;
using UnityEngine;
using Xunit;

public class MissionJobTests : EngineFixture
{
    static void Run(params string[] lines)
    {
        foreach (string line in lines) Player.Run(line);
    }

    static string State()
    {
        return SingletonScript<ShooterUIManager>.Instance.currentState.Key();
    }

    /// <summary>The player boots with the main-menu tutorials done and starts the first mission from its ready screen.</summary>
    static void StartFirstMission()
    {
        Engine.Placeholders = true;
        PlayerPrefs.SetInt(GameContext.TUTORIALS_ALL, 0);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        Run("frames 60", "click dailyreward_01_close01", "frames 30", "click mainmenu_01_mission01", "frames 30",
            "click missioninfo_01_btn201", "frames 30", "click ready_01_start01", "frames 30", "click positiveBtn", "frames 270");
    }

    [Fact]
    public void AMissionStartsFromTheReadyScreenPausesAndResumesIsLostOnTimeOutAndQuitsToTheReadyScreen()
    {
        StartFirstMission();
        Assert.Equal("Terrain_Cargo_1-Cargo_3", Application.loadedLevelName);
        Timer timer = GameManager.Instance.gameTimer;
        Assert.True(timer.isRunning);
        Assert.Equal("STATE_PLAYING", State());

        Run("click war_01_pause_01", "frames 30");
        Assert.Equal("STATE_PAUSE", State());
        float paused = timer.CurrentTime;
        Run("frames 30");
        Assert.Equal(paused, timer.CurrentTime);
        Run("click pause_01_btn01", "frames 30");
        Assert.Equal("STATE_PLAYING", State());
        Assert.True(timer.CurrentTime > paused);

        Run("wait " + (timer.targetTime + 1));
        Assert.Equal("STATE_LOSE", State());
        Assert.False(timer.isRunning);
        Run("frames 60", "click lose_01_btn02", "frames 200");
        Assert.Equal(R.Scene.ShooterMain, Application.loadedLevelName);
        Assert.Equal("STATE_READY", State());
    }
}

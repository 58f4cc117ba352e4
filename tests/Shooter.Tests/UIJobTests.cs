using System.Reflection;
using Jalrinor.Cs;
using UnityEngine;
using Xunit;

/// <summary>The main menu's jobs as the player runs them: typed lines through Player.Run on the booted ShooterMain.</summary>
public class UIJobTests : EngineFixture
{
    ShooterUIManager ui;

    /// <summary>Boots to the main menu with the tutorials done.</summary>
    void Boot()
    {
        Engine.Placeholders = true;
        PlayerPrefs.SetInt("tutorials_mission", 1);
        PlayerPrefs.SetInt("tutorials_upgrade", 1);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        Engine.Frames(5);
        this.ui = SingletonScript<ShooterUIManager>.Instance;
    }

    /// <summary>Lets the main menu settle; the daily reward that opens once a day is closed with the back key.</summary>
    void Settle()
    {
        Engine.Frames(55);
        if ("STATE_DAILYREWARD".Equals(this.ui.currentStateName)) Run("key Escape", "frames 30");
        Assert.Equal("STATE_MAIN", this.ui.currentStateName);
    }

    static void Run(params string[] lines)
    {
        foreach (string line in lines) Player.Run(line);
    }

    static string Text(string name)
    {
        return GameObjectPool.Instance.FindComponent<UILabel>(name).text;
    }

    [Fact]
    public void BackKeyWaitsForCanBackThenGoesByLastStateAndTransitionsFinishOverFrames()
    {
        Boot();
        ShooterUIManager manager = this.ui;
        Assert.Equal("STATE_MAIN", manager.currentStateName);
        Assert.False(manager.canBack);
        Run("key Escape", "frames 5");
        Assert.Equal("STATE_MAIN", manager.currentStateName);

        Settle();
        Assert.True(manager.canBack);
        Run("key Escape");
        Assert.Equal("STATE_QUIT", manager.currentStateName);
        Assert.True(GameObjectPool.Instance.Find("quitgame_02panel").activeSelf);

        // The settings panel slides in over 0.3 s: while it moves no other state may start.
        Run("key Escape", "frames 30", "click mainmenu_01_btn01");
        Assert.Equal("STATE_SETTING", manager.currentStateName);
        Assert.False(manager.currentState.IsAvailable);
        manager.Next("STATE_CREDIT");
        Assert.Equal("STATE_SETTING", manager.currentStateName);
        Engine.Frames(10);
        Assert.True(manager.currentState.IsAvailable);
        Run("key Escape", "frames 15");
        Assert.Equal("STATE_MAIN", manager.currentStateName);
        Assert.False(GameObjectPool.Instance.Find("setting_01panel").activeSelf);
    }

    [Fact]
    public void ClicksReachMainUIHandlerHalfASecondApartAndNotWhileCanClickIsOff()
    {
        Boot();
        Settle();
        Run("click mainmenu_01_btn01", "click setting_01_close01", "frames 15");
        Assert.Equal("STATE_SETTING", this.ui.currentStateName);
        Run("click setting_01_close01", "frames 15");
        Assert.Equal("STATE_MAIN", this.ui.currentStateName);

        GameObjectPool.Instance.FindComponent<MainUIHandler>("_UI").canClick = false;
        Run("click mainmenu_01_btn01", "frames 15");
        Assert.Equal("STATE_MAIN", this.ui.currentStateName);
    }

    [Fact]
    public void SettingsChangeSensitivityAndSwitchesHeardBySoundManagerAndKeptAcrossARestart()
    {
        Boot();
        Settle();
        Run("click mainmenu_01_btn01", "frames 15", "click setting_01_add01", "frames 15", "click setting_01_add01", "frames 15",
            "click setting_01_add02", "frames 15", "click music", "frames 15", "click sound", "frames 15");
        Assert.Equal(0.6f, GameContext.Instance.setting_controll, 3);
        Assert.Equal(0.6f, GameObjectPool.Instance.FindComponent<SettingAdapter>("Settings").controll.value, 3);
        ShooterSoundManager sound = SingletonScript<ShooterSoundManager>.Instance;
        Assert.False(sound.setting_music);
        Assert.False(sound.setting_sound);
        Run("click setting_01_btn01", "frames 15");
        Assert.Equal("STATE_CREDIT", this.ui.currentStateName);
        Run("click credit_dialog_close01", "frames 15");
        Assert.Equal("STATE_SETTING", this.ui.currentStateName);

        // A restart: the prefs read afresh from the data folder by a new GameContext.
        typeof(Singleton<GameContext>).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Application.persistentDataPath = this.dataPath;
        Assert.Equal(0.6f, GameContext.Instance.setting_controll, 3);
        Assert.False(GameContext.Instance.setting_music);
        Assert.False(GameContext.Instance.setting_sound);
    }
}

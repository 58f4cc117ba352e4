/*
 * Each test boots to the main menu, then sends key, click, type and frames lines to Run. It checks
 * ShooterUIManager's state names, panel activity, label texts and saved data. Boot loads the
 * loading scene with both tutorial flags set and a state parameter for the main menu. Settle then
 * closes the first day's reward. Fixed frame counts let transitions and the half-second click gap
 * pass between steps.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using UnityEngine;
using Xunit;

/// <summary>The main menu's jobs as the player runs them: typed lines through Player.Run on the booted ShooterMain.</summary>
public class UIJobTests : EngineFixture
{
    /// <summary>
    /// Set at the end of Boot, which every test here calls first.
    /// </summary>
    ShooterUIManager ui;

    /// <summary>Boots to the main menu with the tutorials done.</summary>
    void Boot()
    {
        Engine.Placeholders = true;
        PlayerPrefs.SetInt("tutorials_mission", 1);
        PlayerPrefs.SetInt("tutorials_upgrade", 1);
        // the main menu opens on STATE_MAIN, whatever scene an earlier test left for the loading scene
        Jalrinor.Scenes.SceneManager.Instance.targetLevelName = null;
        Jalrinor.Scenes.SceneManager.Instance.SetSceneParam(R.Scene.ShooterMain, new MainSceneParam { uiStateName = "STATE_MAIN" });
        // a new player's first day: the daily bonus asks the server time again and offers its reward
        typeof(ShooterDailyBonus).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        // Five frames take the loading scene through to ShooterMain, after which the UI manager
        // singleton can be fetched.
        Engine.Frames(5);
        this.ui = SingletonScript<ShooterUIManager>.Instance;
    }

    /// <summary>Lets the main menu settle; the daily reward that opens on the first day is closed with the back key.</summary>
    void Settle()
    {
        Engine.Frames(70);
        // 70 frames after Boot, the first day's daily reward has opened over the menu.
        Assert.Equal("STATE_DAILYREWARD", this.ui.currentStateName);
        Run("key Escape", "frames 30");
        Assert.Equal("STATE_MAIN", this.ui.currentStateName);
    }

    static string Text(string name)
    {
        // Reads a label's text by object name through the pool's lookup.
        return GameObjectPool.Instance.FindComponent<UILabel>(name).text;
    }

    [Fact]
    public void BackKeyWaitsForCanBackThenGoesByLastStateAndTransitionsFinishOverFrames()
    {
        Boot();
        ShooterUIManager manager = this.ui;
        string first = manager.currentStateName;
        Assert.False(manager.canBack);
        // Before Settle, canBack is still false, so Escape leaves the first state as it is.
        Run("key Escape", "frames 5");
        Assert.Equal(first, manager.currentStateName);

        Settle();
        Assert.True(manager.canBack);
        Run("key Escape");
        // From the main menu, Escape opens the quit state and its panel.
        Assert.Equal("STATE_QUIT", manager.currentStateName);
        Assert.True(GameObjectPool.Instance.Find("quitgame_02panel").activeSelf);

        // The settings panel slides in over 0.3 s: while it moves no other state may start.
        Run("key Escape", "frames 30", "click mainmenu_01_btn01");
        Assert.Equal("STATE_SETTING", manager.currentStateName);
        Assert.False(manager.currentState.IsAvailable);
        manager.Next("STATE_CREDIT");
        Assert.Equal("STATE_SETTING", manager.currentStateName);
        // Ten frames, about a third of a second, outlast the 0.3 s slide.
        Engine.Frames(10);
        Assert.True(manager.currentState.IsAvailable);
        // Escape from settings goes back by its last state to the main menu and hides the settings
        // panel.
        Run("key Escape", "frames 15");
        Assert.Equal("STATE_MAIN", manager.currentStateName);
        Assert.False(GameObjectPool.Instance.Find("setting_01panel").activeSelf);
    }

    [Fact]
    public void ClicksReachMainUIHandlerHalfASecondApartAndNotWhileCanClickIsOff()
    {
        Boot();
        Settle();
        // The close click follows the opening click inside the half-second gap, so it is dropped
        // and settings stay open. The same click gets through 15 frames later.
        Run("click mainmenu_01_btn01", "click setting_01_close01", "frames 15");
        Assert.Equal("STATE_SETTING", this.ui.currentStateName);
        Run("click setting_01_close01", "frames 15");
        Assert.Equal("STATE_MAIN", this.ui.currentStateName);

        // With canClick off, MainUIHandler ignores even a click that comes after the gap.
        GameObjectPool.Instance.FindComponent<MainUIHandler>("_UI").canClick = false;
        Run("click mainmenu_01_btn01", "frames 15");
        Assert.Equal("STATE_MAIN", this.ui.currentStateName);
    }

    [Fact]
    public void OnDayTwoOnlyTheShownClaimTakesTheTouchAndTheSecondMissionIsTouchedByItsRow()
    {
        Boot();
        // No Settle here: day 1's reward is claimed and closed in this line, and the gold count
        // below builds on that.
        Run("frames 70", "click dailyreward_01_btn01", "frames 20", "click dailyreward_01_close01", "frames 30");

        // the server's time a day later offers day 2: day 1's claim is hidden and takes no touch, day 2's pays its 5 gold
        long now = (long)(DateTime.UtcNow - BgTimer.BgTimerItem.sFromTime).TotalSeconds;
        // Server time is passed as seconds since BgTimerItem.sFromTime. Adding 86400 makes it one
        // day later.
        SingletonScript<UnityHandler>.Instance.GetServerTime((now + 86400).ToString());
        Run("frames 30", "click dailyreward_01_btn01", "frames 20");
        // 35 is the gold after both claims, so 30 was held before day 2's claim.
        Assert.Equal(35, ShooterData.Instance.GetItemInfo(ShooterData.ID_GOLD).count);
        Run("click dailyreward_01_close01", "frames 30");

        // mission 2, unlocked as a win of mission 1 unlocks it, is the list's second row
        MissionInfo second = ShooterData.Instance.GetDataItem<MissionInfo>("MissionInfo_02");
        second.is_locked = false;
        Run("click mainmenu_01_mission01", "frames 30", "click missioninfo_01_btn201#2", "frames 30");
        Assert.Equal("STATE_READY", this.ui.currentStateName);
        // Choosing the row sets the current mission and opens the ready state.
        Assert.Equal("MissionInfo_02", GameContext.Instance.tmp_current_mission);
    }

    [Fact]
    public void SettingsChangeSensitivityAndSwitchesHeardBySoundManagerAndKeptAcrossARestart()
    {
        Boot();
        Settle();
        Run("click mainmenu_01_btn01", "frames 15", "click setting_01_add01", "frames 15", "click setting_01_add01", "frames 15",
            "click setting_01_add02", "frames 15", "click music", "frames 15", "click sound", "frames 15");
        // Two add01 clicks bring sensitivity to 0.6 in both the game context and the settings
        // slider. The third argument compares the values to three decimal places.
        Assert.Equal(0.6f, GameContext.Instance.setting_controll, 3);
        Assert.Equal(0.6f, GameObjectPool.Instance.FindComponent<SettingAdapter>("Settings").controll.value, 3);
        ShooterSoundManager sound = SingletonScript<ShooterSoundManager>.Instance;
        // The first music and sound clicks switched both off, and the sound manager sees the
        // change.
        Assert.False(sound.setting_music);
        Assert.False(sound.setting_sound);
        // music switched on plays the main menu's music, switched off stops it
        Run("click music", "frames 15");
        Assert.True(sound.IsPlaying("m_startmenu"));
        Run("click music", "frames 15");
        Assert.False(sound.IsPlaying("m_startmenu"));
        Run("click setting_01_btn01", "frames 15");
        Assert.Equal("STATE_CREDIT", this.ui.currentStateName);
        Run("click credit_dialog_close01", "frames 15");
        Assert.Equal("STATE_SETTING", this.ui.currentStateName);

        // A restart: the prefs read afresh from the data folder by a new GameContext.
        typeof(Singleton<GameContext>).GetField("sInstance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        // With the cached instance cleared, the values below come from the prefs the settings
        // clicks saved, not from memory.
        Application.persistentDataPath = this.dataPath;
        Assert.Equal(0.6f, GameContext.Instance.setting_controll, 3);
        Assert.False(GameContext.Instance.setting_music);
        Assert.False(GameContext.Instance.setting_sound);
    }

    /// <summary>NGUI's click on the positive button of a dialog of the scene.</summary>
    static void Positive(string dialog)
    {
        UICamera.Notify(GameObjectPool.Instance.FindComponent<TipsDialog>(dialog).positiveBtn.gameObject, "OnClick", null);
        Engine.Frames(15);
    }

    static string Toast()
    {
        return SingletonScript<UIToaster>.Instance.toastLabel.text;
    }

    [Fact]
    public void TypedNameIsSavedEmptyOneRefusedAndRenamingCosts500OrAsksForCash()
    {
        // the login after a name goes to a closed port of this machine and fails
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        // Port 0 lets the system pick a free port. Stopping the listener right after leaves that
        // port closed.
        listener.Start();
        Environment.SetEnvironmentVariable("SHOOTER_SERVER", "127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port);
        listener.Stop();
        try
        {
            Boot();
            Settle();
            Run("click mainmenu_01_btn06", "frames 15");
            Assert.Equal("STATE_NAME_INPUT", this.ui.currentStateName);
            Assert.StartsWith("Player", Text("pvp_name_txt104"));
            // A name of only exclamation marks is refused as empty, and player_name stays empty.
            Run("type !!", "frames 5");
            Positive("NameInputDialog");
            Assert.Equal("Name can not be null!", Toast());
            Assert.Equal("", GameContext.Instance.player_name);
            Run("type Bob7", "frames 5");
            Positive("NameInputDialog");
            Assert.Equal("Bob7", GameContext.Instance.player_name);

            // The frames between steps let dialog transitions and the click gap pass before the
            // rename button is pressed.
            Engine.Frames(30);
            Run("click pvp_rename", "frames 15", "type Al", "frames 5");
            Assert.Equal("STATE_NAME_COST", this.ui.currentStateName);
            Run("click positiveBtn", "frames 15");  // the shown dialog's: the closed name dialog's takes no touch
            Assert.Equal("Al", GameContext.Instance.player_name);
            // The paid rename takes 500 money, leaving 1500.
            Assert.Equal(1500, ShooterData.Instance.GetItemInfo(ShooterData.ID_MONEY).count);

            Engine.Frames(30);
            // Spending 1100 leaves 400, less than the 500 a rename costs.
            ShooterData.Instance.UpdateItemInfo("Use", ShooterData.ID_MONEY, -1100);
            Run("click pvp_rename", "frames 15", "type Cy", "frames 5");
            Positive("NameCostDialog");
            Assert.Equal("Al", GameContext.Instance.player_name);
            Assert.Equal(400, ShooterData.Instance.GetItemInfo(ShooterData.ID_MONEY).count);
            // With too little money, the name and the count stay as they were, and the cash state
            // opens instead.
            Assert.Equal("STATE_CASH", this.ui.currentStateName);
        }
        finally
        {
            // Cleared in finally so that later tests do not log in against this port.
            Environment.SetEnvironmentVariable("SHOOTER_SERVER", null);
        }
    }

    [Fact]
    public void QuitPanelGoesBackOrFadesAndQuitsAndRatePanelRunsItsButtons()
    {
        Boot();
        Settle();
        // quitgame_01_btn01 goes back to the main menu and hides the quit panel.
        Run("key Escape", "frames 15", "click quitgame_01_btn01", "frames 15");
        Assert.Equal("STATE_MAIN", this.ui.currentStateName);
        Assert.False(GameObjectPool.Instance.Find("quitgame_02panel").activeSelf);

        // the rate dialog as RateCheckTask opens it after the first mission won
        int rated = 0;
        // The positive callback counts the press and goes back by Last. The other callback only
        // goes back.
        this.ui.Next("STATE_RATE", new TipsDialog.Message(string.Empty, "Enjoy Our Game?", "Rate us 5 stars in GooglePlay", "Rate", () =>
        {
            rated++;
            this.ui.Last();
        }, () => this.ui.Last(), false));
        Engine.Frames(15);
        Assert.True(GameObjectPool.Instance.Find("rate_dialogpanel").activeSelf);
        Assert.Equal("Enjoy Our Game?", GameObjectPool.Instance.FindComponent<TipsDialog>("RateDialog").titleLabel.text);
        Positive("RateDialog");
        // The second press finds the dialog already closed, so rated stays at 1.
        Positive("RateDialog");
        Assert.Equal(1, rated);
        Assert.Equal("STATE_MAIN", this.ui.currentStateName);
        Assert.False(GameObjectPool.Instance.Find("rate_dialogpanel").activeSelf);

        Run("key Escape", "frames 15", "click quitgame_01_btn03");
        Assert.False(Engine.QuitRequested);
        // The quit waits for a fade: it is not requested at once, but it is within 10 frames.
        Engine.Frames(10);
        Assert.True(Engine.QuitRequested);
    }

    [Fact]
    public void DialogsShowTheirMessageAndRunTheirCallbacks()
    {
        Boot();
        Settle();
        // Each pair is a dialog state and the name of the TipsDialog object it shows.
        string[] tips = { "STATE_TIPS TipsDialog", "STATE_NEEDUPGRADE NeedUpgradeDialog", "STATE_UNLOCK UnlockDialog", "STATE_SKILLTIPS SkillTipsDialog",
            "STATE_REWARD RewardDialog", "STATE_LOSE_GUIDE LoseGuideDialog", "STATE_LOSE_GUIDE1 LoseGuide1Dialog" };
        foreach (string pair in tips)
        {
            string[] p = pair.Split(' ');
            string ran = null;
            // The positive callback goes back by Last, while the close callback only records. That
            // leaves the state open for the positive press that follows.
            this.ui.Next(p[0], new TipsDialog.Message("", p[1] + " title", "content", "OK", "", () => { ran = "positive"; this.ui.Last(); }, () => ran = "close"));
            Engine.Frames(15);
            TipsDialog dialog = GameObjectPool.Instance.FindComponent<TipsDialog>(p[1]);
            Assert.Equal(p[1] + " title", dialog.titleLabel.text);
            Assert.Equal("content", dialog.contentLabel.text);
            UICamera.Notify(dialog.closeBtn.gameObject, "OnClick", null);
            Assert.Equal("close", ran);
            Positive(p[1]);
            Assert.Equal("positive", ran);
            Assert.Equal("STATE_MAIN", this.ui.currentStateName);
        }

        foreach (string pair in new[] { "STATE_CHOICE ChoiceDialog", "STATE_HARD HardDialog" })
        {
            string[] p = pair.Split(' ');
            string ran = null;
            // For choice dialogs the negative callback is the one that goes back, and only the
            // negative button is pressed.
            this.ui.Next(p[0], new ChoiceDialog.Message(p[1] + " title", "content", "YES", "NO", () => ran = "positive", () => { ran = "negative"; this.ui.Last(); }, () => ran = "close"));
            Engine.Frames(15);
            ChoiceDialog dialog = GameObjectPool.Instance.FindComponent<ChoiceDialog>(p[1]);
            Assert.Equal(p[1] + " title", dialog.titleLabel.text);
            Assert.Equal("NO", dialog.negativeLabel.text);
            UICamera.Notify(dialog.negativeBtn.gameObject, "OnClick", null);
            Engine.Frames(15);
            Assert.Equal("negative", ran);
            Assert.Equal("STATE_MAIN", this.ui.currentStateName);
        }
    }
}

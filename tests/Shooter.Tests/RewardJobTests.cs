/*
 * Runs the reward screens, the lottery, the special sale, mission start checks, card collections
 * and the main-menu tutorials inside the engine fixture, starting each test from a fresh boot of
 * the loading scene. Boot optionally marks the two main-menu tutorials done in PlayerPrefs, and
 * Click runs a named click and then frames, so every assertion sees a settled screen. Some tests
 * reach managers directly instead, such as ShooterDailyBonus, WeaponAssembler, or
 * UIStartMissionCheck submitted to TaskManager. Timers are made due by moving a BgTimer item's
 * time into the past rather than by waiting. State, Count and Shown read the UI manager's state
 * name, an item's count and whether a child's component is enabled.
 */
using System;
using System.Collections;
using System.Reflection;
using Jalrinor.Achievements;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;
using Jalrinor.Tasks;
using UnityEngine;
using Xunit;

/// <summary>The reward screens, the lottery and its neighbours, the main-menu tutorials, from the player's start.</summary>
public class RewardJobTests : EngineFixture
{
    /// <summary>
    /// Loads the loading scene and runs 60 frames, enough for the first screen the tests check (the
    /// daily reward or the main menu) to be up.
    /// </summary>
    static void Boot(bool tutorialsDone)
    {
        Engine.Placeholders = true;
        // Without these two keys, as with Boot(false), the main-menu guide starts its steps on the
        // menu.
        if (tutorialsDone)
        {
            PlayerPrefs.SetInt("tutorials_mission", 1);
            PlayerPrefs.SetInt("tutorials_upgrade", 1);
        }
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        Engine.Frames(60);
    }

    /// <summary>
    /// Twenty frames after each click let the state change and any dialog finish opening before the
    /// next assertion.
    /// </summary>
    static void Click(string name)
    {
        Player.Run("click " + name);
        Engine.Frames(20);
    }

    static string State { get { return SingletonScript<ShooterUIManager>.Instance.currentStateName; } }

    static int Count(string itemId) { return ShooterData.Instance.GetItemInfo(itemId).count; }

    /// <summary>
    /// Checks the child component's enabled flag, not whether its GameObject is active. A child
    /// name missing under the view makes Find return null, so the call throws rather than returning
    /// false.
    /// </summary>
    static bool Shown<T>(GameObject view, string name) where T : Behaviour { return view.transform.Find(name).GetComponent<T>().enabled; }

    [Fact]
    public void ServerTimeOpensTheDailyRewardWhoseDayIsClaimedThenAChallengeAndAnAchievementAreClaimed()
    {
        // A kill total of 12 makes the "Killer I" achievement complete. The stored challenge ids,
        // dated today, fix today's two challenges in that order, so index 1 below is
        // DailyChallengeInfo_05.
        PlayerPrefs.SetInt("st_enemy_killed_total", 12);
        PlayerPrefs.SetString(DailyChallengeManager.KEY_CHALLENGE_IDS, "DailyChallengeInfo_01,DailyChallengeInfo_05");
        PlayerPrefs.SetString(DailyChallengeManager.KEY_CHALLENGE_DATE, AbsDailyBonusEvent.GetToday().ToString());
        Boot(true);

        // Platform.GetTime answers the server time: day 1 can be claimed and only it shows its claim button
        Assert.Equal("STATE_DAILYREWARD", State);
        DailyRewardAdapter daily = GameObject.Find("_UI").GetComponent<DailyRewardAdapter>();
        Assert.True(Shown<UISprite>(daily.views[0], "dailyreward_01_btn01"));
        Assert.False(Shown<UISprite>(daily.views[1], "dailyreward_01_btn01"));
        Click("dailyreward_01_btn01");
        // In this run the player holds 2500 item01 after claiming day one.
        Assert.Equal(2500, Count("item01"));
        Assert.Equal(AbsDailyBonusEvent.DailyState.Rewarded, ShooterDailyBonus.Instance.GetDailyState(0));
        Assert.True(Shown<UISprite>(daily.views[0], "dailyreward_01_item03"));
        Assert.False(Shown<UISprite>(daily.views[0], "dailyreward_01_btn01"));
        Click("dailyreward_01_close01");
        Assert.Equal("STATE_MAIN", State);

        // a challenge follows its counter; once done, its claim pays it once
        DailyChallengeInfo lucky = Singleton<DailyChallengeManager>.Instance.GetTodayChallenges()[1];
        // The spin counter is raised directly instead of spinning the wheel. One spin shows "1/2",
        // and the second increment completes the challenge.
        GameContext.Instance.st_lottery_spin += 1;
        Click("mainmenu_01_btn10");
        Assert.Equal("STATE_DAILYCHALLENGE", State);
        DailyChallengeAdapter challenges = GameObject.Find("_UI").GetComponent<DailyChallengeAdapter>();
        GameObject luckyView = challenges.views[1];
        Assert.Equal("1/2", luckyView.transform.Find("dailychanllenge_01_txt103").GetComponent<UILabel>().text);
        GameContext.Instance.st_lottery_spin += 1;
        // Reset rebuilds the views from the current counters, which is what brings up the claim
        // button checked next.
        challenges.Reset();
        Assert.True(Shown<UISprite>(luckyView, "dailychanllenge_01_btn01"));
        // Every challenge view has a button with this name, so the click goes through this view's
        // transform with UICamera.Notify instead of a click by name.
        UICamera.Notify(luckyView.transform.Find("dailychanllenge_01_btn01").gameObject, "OnClick", null);
        Assert.True(lucky.is_rewarded);
        Assert.Equal(1, GameContext.Instance.st_challeng_count);
        Assert.True(Shown<UILabel>(luckyView, "dailychanllenge_01_txt104"));
        Click("dailychanllenge_01_close01");

        // achievements: the done one first with its stars and claim button; claimed, the next of its group shows
        Click("mainmenu_01_btn11");
        Assert.Equal("STATE_ACHIEVEMENT", State);
        AchievementAdapter achievements = GameObject.Find("_UI").GetComponent<AchievementAdapter>();
        // Assumes views and Items share their order, so the item's index picks its view.
        GameObject killer = achievements.views[achievements.Items.FindIndex(a => a.name == "Killer I")];
        Assert.True(killer.transform.Find("achievenment_01_btn01").gameObject.activeSelf);
        Assert.True(Shown<UISprite>(killer, "achievenment_01_star01"));
        Assert.True(Shown<UISprite>(killer, "achievenment_01_starframe03"));
        Assert.False(Shown<UISprite>(killer, "achievenment_01_starframe04"));
        // Claiming raises item01 from 2500 to 3000. The claimed achievement leaves the list and
        // the next of its group, "Killer II", joins it.
        UICamera.Notify(killer.transform.Find("achievenment_01_btn01").gameObject, "OnClick", null);
        Assert.Equal(3000, Count("item01"));
        Assert.Contains(achievements.Items, a => a.name == "Killer II");
        Assert.DoesNotContain(achievements.Items, a => a.name == "Killer I");
    }

    [Fact]
    public void TodaysChallengesLeaveOutAStoredOneThatTheDataNoLongerHolds()
    {
        // DailyChallengeInfo_99 has no data row, so only DailyChallengeInfo_01 should reach the
        // adapter's first item.
        PlayerPrefs.SetString(DailyChallengeManager.KEY_CHALLENGE_IDS, "DailyChallengeInfo_01,DailyChallengeInfo_99");
        PlayerPrefs.SetString(DailyChallengeManager.KEY_CHALLENGE_DATE, AbsDailyBonusEvent.GetToday().ToString());
        Boot(true);
        Click("dailyreward_01_close01");
        Click("mainmenu_01_btn10");
        Assert.Equal("STATE_DAILYCHALLENGE", State);
        Assert.Equal("DailyChallengeInfo_01", GameObject.Find("_UI").GetComponent<DailyChallengeAdapter>().Items[0].id);
    }

    [Fact]
    public void TheDailyRewardOfferedIsTheDayAfterTheLastClaimedOrDayOneAfterAGap()
    {
        ShooterDailyBonus bonus = ShooterDailyBonus.Instance;
        // Seconds since BgTimerItem.sFromTime, the time base that FromServer takes. No scene is
        // booted, and the singleton is driven directly.
        long now = (long)(DateTime.UtcNow - BgTimer.BgTimerItem.sFromTime).TotalSeconds;

        // The first call returns true and offers day 1. The same time again returns false.
        Assert.True(bonus.FromServer(now));
        Assert.Equal(1, bonus.GetAvailableDay());
        Assert.False(bonus.FromServer(now));
        bonus.SetDailyState(0, AbsDailyBonusEvent.DailyState.Rewarded);

        // One day after the claim of day 1, day 2 is offered and day 1 keeps its Rewarded state.
        Assert.True(bonus.FromServer(now + 86400));
        Assert.Equal(2, bonus.GetAvailableDay());
        Assert.Equal(AbsDailyBonusEvent.DailyState.Rewarded, bonus.GetDailyState(0));

        // Three days on leaves a day with no claim after day 1. The offer falls back to day 1, and
        // day 2 becomes UnAvailable.
        Assert.True(bonus.FromServer(now + 3 * 86400));
        Assert.Equal(1, bonus.GetAvailableDay());
        Assert.Equal(AbsDailyBonusEvent.DailyState.UnAvailable, bonus.GetDailyState(1));
    }

    [Fact]
    public void TheFreeRollComesBackTwelveHoursAfterItIsUsedAndThePaidRollCostsGold()
    {
        Boot(true);
        Click("dailyreward_01_close01");
        Click("freeRollBtn");   // on the main menu: the slot machine's screen is closed, its button takes no touch
        Assert.Equal(1, Count("free_roll"));
        Click("mainmenu_01_btn02");
        Assert.Equal("STATE_SLYDER", State);

        Click("freeRollBtn");
        // Using the free roll sets its count to 0 and starts the FREE_ROLL timer.
        Assert.Equal(0, Count("free_roll"));
        BgTimer.BgTimerItem item = BgTimer.Instance.GetItem(FreeRollManager.FREE_ROLL);
        // The range from 11.9 to 12 hours allows for the time that passed since the timer was set.
        Assert.InRange((item.time - DateTime.UtcNow).TotalHours, 11.9, 12);
        // Thirty-five seconds let the wheel finish its spin and the reward screen open.
        Player.Run("wait 35");
        Assert.Equal("STATE_REWARD", State);
        Click("positiveBtn");
        Assert.Equal("STATE_SLYDER", State);
        Assert.Equal("Free Daily Spin x0", GameObject.Find("freeLabel").GetComponent<UILabel>().text);

        int gold = Count("item02");
        Click("payRollBtn");
        // The change in gold depends on the item drawn, so several outcomes are accepted: -5, 5 or
        // 45.
        Assert.Contains(Count("item02") - gold, new[] { -5, 5, 45 });
        Player.Run("wait 35");
        Click("positiveBtn");
        // Both rolls count, the free one and the paid one, so the counter reads 2.
        Assert.Equal(2, GameContext.Instance.st_lottery_spin);

        // twelve hours on, the timer is due: the free roll is back and no new timer runs at the limit
        item.time = DateTime.UtcNow.AddSeconds(-1);
        Engine.Frames(30);
        Assert.Equal(1, Count("free_roll"));
        // At the limit of one free roll, the due timer is removed and no new one is added.
        Assert.Null(BgTimer.Instance.GetItem(FreeRollManager.FREE_ROLL));
        Assert.Equal("Free Daily Spin x1", GameObject.Find("freeLabel").GetComponent<UILabel>().text);
    }

    [Fact]
    public void TheLotteryWheelStopsOnTheItemDrawn()
    {
        Boot(true);
        Click("dailyreward_01_close01");
        Click("mainmenu_01_btn02");
        UISlyder wheel = GameObject.Find("UISlyder").GetComponent<UISlyder>();
        bool stopped = false;
        // Index 7 is the wheel's last item. The callback records that the wheel reported its stop.
        wheel.Goto(7, () => stopped = true);
        Player.Run("wait 35");
        Assert.True(stopped);
        // Item 7 starts at 7 × 45 = 315 degrees, which is the range's lower bound.
        Assert.InRange(wheel.theTransform.localEulerAngles.z, 315f, 360f);   // the last of eight items, 45 degrees each
    }

    [Fact]
    public void ANewPlayersMainMenuTutorialsAreDoneStepByStepByTheClicksTheyWaitFor()
    {
        Boot(false);
        UILabel guide = UIGuider.Instance.guideContent;
        // With no tutorial keys set, the guide's first step points at the mission button.
        Assert.Equal("Click mission button\nto select a mission", guide.text);
        Assert.Equal("STATE_MAIN", State);

        Click("mainmenu_01_mission01");
        Engine.Frames(40);
        Assert.Equal("STATE_LEVEL", State);
        Assert.Equal("Select a mission!", guide.text);

        Click("missioninfo_01_btn201");
        Engine.Frames(40);
        Assert.Equal("STATE_READY", State);
        Assert.Equal("Ready for the battle, Soldier!", guide.text);
        // The mission tutorial is only marked done by the ready screen's guide button, not by
        // reaching the ready screen.
        Assert.False(GameContext.Instance.tutorials_mission);

        // The guide variant of the start button, the one the tutorial waits for, completes it and
        // raises st_finish_totourial to 1.
        Click("ready_01_start01_guide");
        Assert.True(GameContext.Instance.tutorials_mission);
        Assert.Equal(1, GameContext.Instance.st_finish_totourial);
        Engine.Frames(30);
        Assert.StartsWith("Terrain_", Application.loadedLevelName);    // through ShooterLoadingMission to the mission's terrain
    }

    [Fact]
    public void TheSpecialSaleCountsDownItsDayEndsWhenDueAndSellsForItsGold()
    {
        Boot(true);
        Click("dailyreward_01_close01");
        WeaponInfo ak = ShooterData.Instance.GetWeaponInfo("WeaponInfo_03");
        // The returned timer item is kept so the test can later move its time.
        BgTimer.BgTimerItem sale = SingletonScript<WeaponAssembler>.Instance.AddSpecialSale(ak);
        // the main menu hides the sale's button with no sale, and shows it when it comes back to the front
        Assert.False(GameObjectPool.Instance.Find("mainmenu_01_special_01").activeSelf);
        // Opening and closing the settings screen brings the main menu back to the front, where it
        // checks for the sale and shows its button.
        Click("mainmenu_01_btn01");
        Click("setting_01_close01");
        Click("mainmenu_01_special_01");
        Assert.Equal("STATE_SPECIALSALE", State);
        SpecialSaleAdapter adapter = GameObject.Find("SpecialSaleAdapter").GetComponent<SpecialSaleAdapter>();
        Assert.Equal("60", adapter.priceAfter.text);
        // The "5" prefix of the seconds allows a few seconds between adding the sale and drawing
        // its label.
        Assert.StartsWith("Time Left:\n23:59:5", adapter.time.text);

        // 30 gold is not enough: the gold screen; with enough, the weapon is owned and the sale over
        UICamera.Notify(adapter.buy.gameObject, "OnClick", null);
        Engine.Frames(20);
        Assert.Equal("STATE_GOLD", State);
        Click("shop_01_close01");
        Assert.Equal("STATE_SPECIALSALE", State);
        // Adding 100 gold to the 30 held gives 130. The sale price of 60 then leaves 70.
        ShooterData.Instance.UpdateItemInfo("Buy", "item02", 100, true, true);
        UICamera.Notify(adapter.buy.gameObject, "OnClick", null);
        Engine.Frames(20);
        Assert.Equal("STATE_MAIN", State);
        Assert.Equal(70, Count("item02"));
        Assert.True(ShooterData.Instance.GetWeaponInfo("WeaponInfo_03").isOwned);
        Assert.Null(SingletonScript<WeaponAssembler>.Instance.GetSpecialSale());

        // a sale whose day is over closes its screen and is no more on sale
        WeaponInfo barrett = ShooterData.Instance.GetWeaponInfo("WeaponInfo_04");
        sale = SingletonScript<WeaponAssembler>.Instance.AddSpecialSale(barrett);
        Click("mainmenu_01_btn01");
        Click("setting_01_close01");
        Click("mainmenu_01_special_01");
        Assert.Equal("STATE_SPECIALSALE", State);
        // A time one second in the past makes the sale's timer due within the next frames.
        sale.time = DateTime.UtcNow.AddSeconds(-1);
        Engine.Frames(30);
        Assert.Equal("STATE_MAIN", State);
        Assert.False(ShooterData.Instance.GetWeaponInfo("WeaponInfo_04").isSpecialSale);

        // the main scene loaded on another screen (as back from a mission): the main menu's button is not there to touch
        ShooterSceneParam.SetSceneParam("ShooterMain", new MainSceneParam { uiStateName = "STATE_LEVEL" });
        // The main scene is loaded with uiStateName STATE_LEVEL, so it opens on the level screen.
        // The click then reaches no button, and the state stays STATE_LEVEL.
        Application.LoadLevel(R.Scene.ShooterLoading);
        Engine.Frames(60);
        Click("mainmenu_01_special_01");
        Assert.Equal("STATE_LEVEL", State);
    }

    [Fact]
    public void StartingAMissionOffersItsStrongerTrialWeaponAndAWeaponFarUnderThePowerAskedMustBeUpgraded()
    {
        Boot(true);
        Click("dailyreward_01_close01");
        PlayingSceneParam param = new PlayingSceneParam();
        ShooterSceneParam.SetSceneParam("ShooterPlaying", param);

        // mission 10 asks 158: the M4A1's 100 is under 70% of it
        param.missionInfo = ShooterData.Instance.GetDataItem<MissionInfo>("MissionInfo_10");
        // The check runs as a task, and the frames that follow let it run and open its screen.
        TaskManager.Instance.Submit(new UIStartMissionCheck(param));
        Engine.Frames(20);
        Assert.Equal("STATE_NEEDUPGRADE", State);
        TipsDialog needUpgrade = GameObject.Find("NeedUpgradeDialog").GetComponent<TipsDialog>();
        // Seventy percent of 158 is 110.6, and the M4A1's 100 falls below it. The dialog names
        // both numbers.
        Assert.Contains("100", needUpgrade.contentLabel.text);
        Assert.Contains("158", needUpgrade.contentLabel.text);
        UICamera.Notify(needUpgrade.closeBtn.gameObject, "OnClick", null);
        Engine.Frames(20);
        Assert.Equal("STATE_MAIN", State);

        // mission 4 lends the AK-47, stronger than the M4A1: it is offered, and taking it starts the mission
        param.missionInfo = ShooterData.Instance.GetDataItem<MissionInfo>("MissionInfo_04");
        TaskManager.Instance.Submit(new UIStartMissionCheck(param));
        Engine.Frames(20);
        Assert.Equal("STATE_TRY", State);
        TryAdapter trial = GameObject.Find("TryAdapter").GetComponent<TryAdapter>();
        Assert.Equal("AK-47", trial.name.text);
        // Taking the lent weapon through the trial screen's buy button goes straight to the
        // mission.
        UICamera.Notify(trial.buy.gameObject, "OnClick", null);
        Engine.Frames(60);
        Assert.StartsWith("Terrain_", Application.loadedLevelName);    // through ShooterLoadingMission to the mission's terrain
    }

    [Fact]
    public void TheBestWeaponOfEachKindAtItsTopStartsTheLastMission()
    {
        Boot(true);
        Click("dailyreward_01_close01");
        // Both loadout slots get weapons 05 and 06, with all four part levels set to 4. With these
        // weapons, mission 100 passes the check and loads its mission_scene.
        GameContext.Instance.player_weapon1 = "WeaponInfo_05";
        GameContext.Instance.player_weapon2 = "WeaponInfo_06";
        foreach (WeaponInfo weapon in new[] { ShooterData.Instance.Weapon1(), ShooterData.Instance.Weapon2() })
            weapon.dmgLevel = weapon.criLevel = weapon.rldLevel = weapon.accLevel = 4;
        PlayingSceneParam param = new PlayingSceneParam();
        ShooterSceneParam.SetSceneParam("ShooterPlaying", param);
        param.missionInfo = ShooterData.Instance.GetDataItem<MissionInfo>("MissionInfo_100");
        TaskManager.Instance.Submit(new UIStartMissionCheck(param));
        Engine.Frames(60);
        Assert.Equal(param.missionInfo.mission_scene, Application.loadedLevelName);
    }

    [Fact]
    public void ACompleteCardCollectionIsExchangedForItsReward()
    {
        Boot(true);
        Click("dailyreward_01_close01");
        Click("mainmenu_01_btn13");
        Assert.Equal("STATE_CARD", State);
        CollectionAdapter cards = GameObject.Find("_UI").GetComponent<CollectionAdapter>();
        GameObject first = cards.views[0];
        // The exchange button stays hidden until every card of the collection is held.
        Assert.False(Shown<UIWidget>(first, "card_01_btn02"));

        foreach (string card in new[] { "Card_01", "Card_02", "Card_03", "Card_04" })
        {
            // One of each of the four cards is added, which completes the first collection, as
            // "1/1" shows after Reset.
            ShooterData.Instance.UpdateItemInfo("Lottery", card, 1, true, true);
        }
        cards.Reset();
        Assert.Equal("1/1", first.transform.Find("card_01_nub300").GetComponent<UILabel>().text);
        Assert.True(Shown<UIWidget>(first, "card_01_btn02"));
        UICamera.Notify(first.transform.Find("card_01_btn02").gameObject, "OnClick", null);
        Engine.Frames(20);
        Assert.Equal("STATE_REWARD", State);
        // The 30 gold held rises to 60, and the exchange uses up the cards, so the count falls
        // back to "0/1".
        Assert.Equal(60, Count("item02"));
        Assert.Equal(0, Count("Card_01"));
        Assert.Equal("0/1", first.transform.Find("card_01_nub300").GetComponent<UILabel>().text);
        Click("positiveBtn");
        Assert.Equal("STATE_CARD", State);
    }

    [Fact]
    public void TheEarlyUnlockDialogUnlocksAWeaponForItsPriceAndTakesItIntoTheLoadout()
    {
        Boot(true);
        Click("dailyreward_01_close01");
        ShopWeaponAdapter shop = GameObjectPool.Instance.FindComponent<ShopWeaponAdapter>("ShopAssualtAdapter");

        // the Barrett's 60 gold is more than the 30 held: the gold screen
        shop.OnUnlockClick(null, ShooterData.Instance.GetWeaponInfo("WeaponInfo_04"));
        Engine.Frames(20);
        Assert.Equal("STATE_UNLOCK", State);
        TipsDialog unlock = GameObject.Find("UnlockDialog").GetComponent<TipsDialog>();
        Assert.Equal("EARLY UNLOCK", unlock.titleLabel.text);
        UICamera.Notify(unlock.positiveBtn.gameObject, "OnClick", null);
        Engine.Frames(20);
        Assert.Equal("STATE_GOLD", State);
        // Closing the gold screen returns to the unlock dialog, and its close button then leads
        // back to the main menu.
        Click("shop_01_close01");
        UICamera.Notify(unlock.closeBtn.gameObject, "OnClick", null);
        Engine.Frames(20);
        Assert.Equal("STATE_MAIN", State);

        // the AK-47's 30 gold: unlocked, and it replaces the M4A1 of its kind
        shop.OnUnlockClick(null, ShooterData.Instance.GetWeaponInfo("WeaponInfo_03"));
        Engine.Frames(20);
        UICamera.Notify(unlock.positiveBtn.gameObject, "OnClick", null);
        Engine.Frames(20);
        Assert.Equal("STATE_MAIN", State);
        // The AK-47's 30 gold uses up the 30 held. The weapon also takes the first loadout slot,
        // in place of the M4A1.
        Assert.Equal(0, Count("item02"));
        Assert.True(ShooterData.Instance.GetWeaponInfo("WeaponInfo_03").isOwned);
        Assert.Equal("WeaponInfo_03", GameContext.Instance.player_weapon1);
    }

    [Fact]
    public void AfterTheFirstMissionTheWeaponScreenTeachesThePartUpgradeByItsTwoClicks()
    {
        // The mission tutorial is marked done but the upgrade one is not, so the weapon screen's
        // guide is the one that starts.
        PlayerPrefs.SetInt("tutorials_mission", 1);
        Boot(false);
        // the weapon screen, showing the player's own weapon
        Click("mainmenu_01_btn05");
        UILabel guide = UIGuider.Instance.guideContent;
        Assert.Equal("Each weapon has 4 parts to upgrade", guide.text);

        // The first of the two clicks the upgrade guide waits for. The flag stays false until the
        // upgrade button is clicked.
        Click("weapon_01_btn31");
        Assert.Equal("Upgrade each part to increase\nyour weapon damage", guide.text);
        Assert.False(GameContext.Instance.tutorials_upgrade);
        Click("weapon_01_btn10");
        Assert.True(GameContext.Instance.tutorials_upgrade);
    }
}

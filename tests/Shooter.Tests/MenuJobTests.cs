/*
 * Drives the main menu end to end. Boot loads the player's scene table from ShooterLoading, runs
 * 60 frames and closes the daily reward, leaving the main menu. Clicks go by object name through
 * Player.Run, or straight to one object through UICamera.Notify, and each is followed by 30 frames
 * so the UI state can settle. Count and Give read and change item counts in ShooterData. From the
 * tests' arithmetic, item01 is bucks (starting at 2000), item02 is gold (starting at 30) and
 * item03 is energy (starting full at 10). DownloadManager's private listeners are cleared at boot
 * and on dispose. PackServer serves a chapter pack from a local port for the download test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using Jalrinor.Cs;
using Jalrinor.Excel;
using jalriNor.Net;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>The main-menu jobs (missions, ready, weapons, shop, currencies, energy), played through the player's scene table and clicks.</summary>
public class MenuJobTests : EngineFixture, IDisposable
{
    /// <summary>The download listeners of the scene's objects go with them, as the next test's engine starts afresh (EngineFixture clears the event listeners).</summary>
    static void ClearListeners()
    {
        // Sets the private event delegates onFinish and onProgress to null through reflection,
        // which drops every listener registered by earlier scene objects.
        typeof(DownloadManager).GetField("onFinish", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(DownloadManager.Instance, null);
        typeof(DownloadManager).GetField("onProgress", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(DownloadManager.Instance, null);
    }

    void IDisposable.Dispose()
    {
        // As an explicit interface implementation this method cannot be called by the name
        // Dispose, so the call below goes to the fixture's own Dispose rather than back here.
        ClearListeners();
        Dispose();
    }

    /// <summary>A player whose main-menu tutorials are done, at the main menu after the daily reward.</summary>
    static void Boot()
    {
        Engine.Placeholders = true;
        ClearListeners();
        PlayerPrefs.SetInt(GameContext.TUTORIALS_ALL, 0);
        PlayerPrefs.SetInt(GameContext.TUTORIALS_MISSION, 1);
        PlayerPrefs.SetInt(GameContext.TUTORIALS_UPGRADE, 1);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        Engine.Frames(60);
        // The daily reward may open over the main menu on boot; closing it brings the UI to
        // STATE_MAIN.
        if (State == "STATE_DAILYREWARD") Click("dailyreward_01_close01");
        Assert.Equal("STATE_MAIN", State);
    }

    static void Click(string name)
    {
        Player.Run("click " + name);
        Engine.Frames(30);
    }

    static void Click(GameObject go)
    {
        // Sends OnClick to this very object, for buttons that share a name with others where a
        // click by name could reach the wrong one.
        UICamera.Notify(go, "OnClick", null);
        Engine.Frames(30);
    }

    static string State { get { return SingletonScript<ShooterUIManager>.Instance.currentStateName; } }

    static int Count(string id) { return ShooterData.Instance.GetItemInfo(id).count; }

    static void Give(string id, int count) { ShooterData.Instance.UpdateItemInfo("Inner", id, count, true, false); }

    static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

    /// <summary>The active objects of that name, in the order the scene holds them.</summary>
    static List<GameObject> All(string name)
    {
        // FindObjectsOfType returns only active objects, so views hidden by the UI are not
        // counted.
        return Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>().Where(go => go.name == name).ToList();
    }

    /// <summary>
    /// Tests whether the child's sprite is enabled, not whether the child is active.
    /// </summary>
    static bool Shown(GameObject view, string child) { return view.transform.Find(child).GetComponent<UISprite>().enabled; }

    [Fact]
    public void MissionSelectShowsLocksStarsAndNightAndOpensTheReadyScreenOfAnOpenMission()
    {
        Boot();
        MissionInfo first = ShooterData.Instance.GetDataItem<MissionInfo>("MissionInfo_01");
        // With mission 1's first task complete, the list below must show one star on it: star103
        // shown and star102 hidden.
        first.isTask1Complete = true;
        ShooterData.Instance.Update(first);

        Click("mainmenu_01_mission01");
        Assert.Equal("STATE_LEVEL", State);
        Dictionary<string, GameObject> views = All("missioninfo_01_btn201")
            .ToDictionary(b => ((MissionInfo)b.GetComponent<NGUIClick>().obj).ID, b => b.transform.parent.gameObject);
        Assert.Equal(10, views.Count);
        Assert.False(Shown(views["MissionInfo_01"], "missioninfo_01_lock01"));
        Assert.True(Shown(views["MissionInfo_02"], "missioninfo_01_lock01"));
        Assert.True(Shown(views["MissionInfo_01"], "missioninfo_01_star103"));
        Assert.False(Shown(views["MissionInfo_01"], "missioninfo_01_star102"));
        Assert.False(Shown(views["MissionInfo_02"], "missioninfo_01_star103"));
        Assert.True(Shown(views["MissionInfo_08"], "missioninfo_01_night01"));
        Assert.False(Shown(views["MissionInfo_07"], "missioninfo_01_night01"));

        // a locked mission opens nothing; an open one its ready screen
        Click(views["MissionInfo_02"].transform.Find("missioninfo_01_btn201").gameObject);
        Assert.Equal("STATE_LEVEL", State);
        Click(views["MissionInfo_01"].transform.Find("missioninfo_01_btn201").gameObject);
        Assert.Equal("STATE_READY", State);
        Assert.Equal("MissionInfo_01", GameContext.Instance.tmp_current_mission);
        Assert.Equal("Assault 1-1", Text("missionName"));
        Click("mainmenu_01_mission01");    // the main menu's, closed: it takes no touch
        Assert.Equal("STATE_READY", State);

        // one chapter back from the first is the last the screen counts, the tenth, with its ten missions
        Click("ready_01_btn01");
        Click("level_01_btn52");
        Assert.Equal("Chapter 10", Text("chapter"));
        Assert.Equal(Enumerable.Repeat(10, 10), All("missioninfo_01_btn201").Select(b => ((MissionInfo)b.GetComponent<NGUIClick>().obj).mission_group));
    }

    /// <summary>An HTTP server on 127.0.0.1 at a free port: 404 until it has the pack, then the pack.</summary>
    sealed class PackServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public readonly string url;
        /// <summary>
        /// Volatile because the test thread sets it and the server thread reads it.
        /// </summary>
        public volatile bool hasPack;

        public PackServer()
        {
            // Binding port 0 lets the system pick a free port; the probe is stopped so
            // HttpListener can take that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
            probe.Stop();
            listener.Prefixes.Add(url);
            listener.Start();
            // A background thread, so it does not keep the test process alive; it answers one
            // request at a time.
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    // GetContext throws once Dispose closes the listener, and the thread then
                    // ends.
                    try { context = listener.GetContext(); }
                    catch (Exception) { return; }
                    byte[] body = new byte[4096];
                    // Only a request for /chapter5.unity3d made after hasPack is set gets 200 and
                    // a 4096-byte zero body; every other request gets an empty 404.
                    context.Response.StatusCode = hasPack && context.Request.Url.AbsolutePath == "/chapter5.unity3d" ? 200 : 404;
                    if (context.Response.StatusCode == 200)
                    {
                        context.Response.ContentLength64 = body.Length;
                        context.Response.OutputStream.Write(body, 0, body.Length);
                    }
                    context.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }
    }

    static void FramesUntil(Func<bool> done)
    {
        // Polls for at most 800 rounds of 25 ms, about 20 s, then always runs 10 more frames so
        // the UI can react.
        for (int i = 0; i < 800 && !done(); i++)
        {
            Thread.Sleep(25);
            Engine.Frame();
        }
        Engine.Frames(10);
    }

    [Fact]
    public void ALockedPackOffersItsDownloadAFailureIsToastedAndTheDownloadedPackShowsItsMissions()
    {
        // the downloader's worker reports to the thread's context, as in the player: none
        SynchronizationContext.SetSynchronizationContext(null);
        using (PackServer server = new PackServer())
        {
            try
            {
                // A 1280×720 screen for this test; the finally block restores 854×480.
                Screen.width = 1280;
                Screen.height = 720;
                // Points the downloads at the local server for the length of the test and clears
                // the variable afterwards.
                Environment.SetEnvironmentVariable("SHOOTER_DOWNLOADS", server.url);
                Boot();
                Click("mainmenu_01_mission01");
                // Four presses of the next-chapter button move the list from chapter 1 to chapter
                // 5, whose pack has not been downloaded.
                for (int i = 0; i < 4; i++) Click("level_01_btn51");
                Assert.Equal("Chapter 5", Text("chapter"));
                Assert.Equal("Operation Station", Text("downloadTitle"));
                MissionInfoAdapter pack = (MissionInfoAdapter)Object.FindObjectOfType(typeof(MissionInfoAdapter));
                Assert.True(pack.isDownload);

                Click("downloadClick");
                // The server still answers 404, so the first download must fail with a toast and
                // leave no file behind.
                FramesUntil(() => SingletonScript<UIToaster>.Instance.toastLabel.text == "Network connect failed!");
                Assert.Equal("Network connect failed!", SingletonScript<UIToaster>.Instance.toastLabel.text);
                Assert.False(DownloadManager.Exists("chapter5.unity3d"));

                server.hasPack = true;
                Engine.Frames(10);
                Click("downloadClick");
                FramesUntil(() => !pack.isDownload);
                Assert.True(DownloadManager.Exists("chapter5.unity3d"));
                Assert.False(pack.downloadGo.activeSelf);
                Assert.False(pack.downloadClick.gameObject.activeInHierarchy);    // hidden with its pack's panel
                Assert.Equal(10, All("missioninfo_01_btn201").Count);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SHOOTER_DOWNLOADS", null);
                Screen.width = 854;
                Screen.height = 480;
            }
        }
    }

    [Fact]
    public void TheReadyScreenRollsAndBuysSkillsSwapsWeaponsAndStartsTheFirstMissionForEnergy()
    {
        Boot();
        Click("mainmenu_01_mission01");
        Click("missioninfo_01_btn201");
        Assert.Equal("STATE_READY", State);

        Click("ready_01_btn10");
        // The skill roll costs 300 of the 2000 starting bucks.
        Assert.Equal(2000 - 300, Count("item01"));
        Assert.False(string.IsNullOrEmpty(GameContext.Instance.player_skill_extra));
        int grenades = Count(GameContext.Instance.player_skill1);
        Click("ready_01_panelitem01");
        // The ready screen's item panel costs 600 more and adds 3 to the first skill's count.
        Assert.Equal(2000 - 300 - 600, Count("item01"));
        Assert.Equal(grenades + 3, Count(GameContext.Instance.player_skill1));

        Click("ready_01_change01");
        Assert.Equal("WeaponInfo_02", GameContext.Instance.player_weapon1);
        Assert.Equal("WeaponInfo_01", GameContext.Instance.player_weapon2);

        // the starting weapons meet the first mission: no STATE_HARD, it costs its energy unless the roll made it free, and loads
        int energy = Count("item03") - (GameContext.Instance.tmp_energy_free ? 0 : 1);
        Click("ready_01_start01");
        Engine.Frames(60);
        Assert.StartsWith("Terrain_", Application.loadedLevelName);    // through ShooterLoadingMission to the mission's terrain
        Assert.Equal(energy, Count("item03"));
    }

    [Fact]
    public void StartingWithoutEnergyOpensTheEnergyScreenAndAWeakWeaponTheUpgradeHint()
    {
        Boot();
        // Giving minus the current count leaves exactly zero energy.
        Give("item03", -Count("item03"));
        Click("mainmenu_01_mission01");
        Click("missioninfo_01_btn201");
        Click("ready_01_start01");
        Assert.Equal("STATE_ENERGY", State);
        Assert.Equal("ShooterMain", Application.loadedLevelName);

        // mission 10 asks 158 of the machine gun: the starting 100 is under 70 %
        Click("energy_01_close01");
        Click("level_01_btn01");
        MissionInfo tenth = ShooterData.Instance.GetDataItem<MissionInfo>("MissionInfo_10");
        tenth.is_locked = false;
        // Opening the level screen with mission 10 makes its button one of those listed, so it can
        // be clicked below.
        SingletonScript<ShooterUIManager>.Instance.Next("STATE_LEVEL", tenth);
        Engine.Frames(30);
        // All mission buttons share one name, so the button is chosen by the MissionInfo it
        // carries.
        Click(All("missioninfo_01_btn201").First(b => b.GetComponent<NGUIClick>().obj == tenth));
        Click("ready_01_start01");
        Assert.Equal("STATE_NEEDUPGRADE", State);
    }

    [Fact]
    public void WeaponsUnlockEarlyUpgradeAPartOnItsDeliveryTimerAndDeliverNowForGold()
    {
        Boot();
        Click("mainmenu_01_btn05");
        Assert.Equal("STATE_WEAPON", State);
        Assert.Equal("WeaponInfo_01", GameObject.Find("_UI").GetComponent<WeaponGoList>().GetCurrent().ID);
        Assert.Equal("5", GameObject.Find("_UI").GetComponent<WeaponGoList>().criView.valueLabel.text); // its crit, a percent

        // the early unlock of the AK-47 for its 30 gold; it becomes the player's machine gun
        Click("weapon_01_btn51");
        Click("unlockBtn");
        Assert.Equal("STATE_UNLOCK", State);
        Click("positiveBtn");
        Assert.Equal(0, Count("item02"));
        Assert.Equal("WeaponInfo_03", GameContext.Instance.player_weapon1);

        // its attack part: the shipped game delivers at once; with the delivery timer on, the part waits on BgTimer
        FieldInfo immediately = typeof(WeaponAssembler).GetField("delivery_immediately", BindingFlags.NonPublic | BindingFlags.Static);
        try
        {
            immediately.SetValue(null, false);
            Click("weapon_01_btn31");
            Click("weapon_01_btn10");
            // The attack-part upgrade costs 400 bucks, and the level stays 0 while the BgTimer
            // item is pending.
            Assert.Equal(2000 - 400, Count("item01"));
            Assert.NotNull(BgTimer.Instance.GetItem(WeaponAssembler.WEAPON_UPDATE));
            Assert.Equal(0, ShooterData.Instance.GetWeaponInfo("WeaponInfo_03").dmgLevel);

            // delivery now costs gold: none left, the gold screen
            Click("weapon_01_btn11");
            Assert.Equal("STATE_GOLD", State);
            Assert.NotNull(BgTimer.Instance.GetItem(WeaponAssembler.WEAPON_UPDATE));
            // Last returns from the gold screen to the weapon screen, where the timer is still
            // running.
            SingletonScript<ShooterUIManager>.Instance.Last();
            Engine.Frames(30);
            Give("item02", 10);
            Click("weapon_01_btn11");
            // Delivering now costs 2 gold, removes the timer item and raises dmgLevel to 1.
            Assert.Equal(10 - 2, Count("item02"));
            Assert.Null(BgTimer.Instance.GetItem(WeaponAssembler.WEAPON_UPDATE));
            Assert.Equal(1, ShooterData.Instance.GetWeaponInfo("WeaponInfo_03").dmgLevel);
        }
        finally
        {
            immediately.SetValue(null, true);
        }
    }

    [Fact]
    public void OnADeviceWhoseLocaleWritesADecimalCommaTheWeaponScreenShowsTheTablesReload()
    {
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        try
        {
            // German formatting writes a decimal comma; the thread's culture is restored in the
            // finally block.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            Boot();
            Click("mainmenu_01_btn05");
            Assert.Equal("40", GameObject.Find("_UI").GetComponent<WeaponGoList>().rldView.valueLabel.text); // 100 / its 2.5 s reload
        }
        finally
        {
            Thread.CurrentThread.CurrentCulture = culture;
        }
    }

    static GameObject BuyButton(Jalrinor.UI.AbsListAdapter<ItemInfo> adapter, int index)
    {
        Transform view = adapter.views[index].transform;
        // The buy button goes by one of two names depending on the view.
        return (view.Find("special_item_btn10") ?? view.Find("special_item_btn10_1")).gameObject;
    }

    [Fact]
    public void ShopChestsOpenToTheirRewardsAndAShortfallOpensTheCurrencyScreens()
    {
        Boot();
        Click("mainmenu_01_btn03");
        Assert.Equal("STATE_SHOP", State);
        Click("special_01_btnchest");

        // the silver chest (five rewards) costs 4500 bucks: the cash screen
        Click(BuyButton(GameObject.Find("ChestAdapter").GetComponent<ChestAdapter>(), 2));
        Assert.Equal("STATE_CASH", State);
        Assert.Equal(2000, Count("item01"));
        Click("shop_01_close01");

        Click(BuyButton(GameObject.Find("ChestAdapter").GetComponent<ChestAdapter>(), 0));
        Assert.Equal("STATE_CHEST_OPEN1", State);
        RewardInfo reward = GameObject.Find("ChestRewardAdapter1").GetComponent<ChestRewardAdapter>().Items.Single();
        // The bronze chest costs 1000 bucks; its single reward adds back only when that reward is
        // bucks.
        Assert.Equal(2000 - 1000 + (reward.ItemInfo_ID == "item01" ? reward.rewardCount : 0), Count("item01"));
        Click("positiveBtn");
        Engine.Frames(60);
        Assert.Equal("STATE_CHEST_REWARD1", State);
        Click("chestreward1_dialog_btn01");
        Assert.Equal("STATE_SHOP", State);

        Give("item01", 4500);
        Click(BuyButton(GameObject.Find("ChestAdapter").GetComponent<ChestAdapter>(), 2));
        Assert.Equal("STATE_CHEST_OPEN5", State);
        Click(GameObject.Find("ChestOpen5TipsDialog").transform.Find("positiveBtn").gameObject);
        Engine.Frames(60);
        Assert.Equal("STATE_CHEST_REWARD5", State);
        Click("chestreward5_dialog_btn01");

        // the starter package costs 100 gold: the gold screen
        Give("item02", 50 - Count("item02"));
        Click("special_01_btnshop");
        Click(BuyButton(GameObject.Find("ShopAdapter").GetComponent<ShopAdapter>(), 0));
        Assert.Equal("STATE_GOLD", State);
        Assert.Equal(50, Count("item02"));
    }

    [Fact]
    public void APackIsCreditedOnlyWhenTheStoreReportsItsPurchase()
    {
        Boot();
        Click("mainmenu_01_frame22");
        Assert.Equal("STATE_CASH", State);
        Click("shop_01_btn10");
        // Clicking a pack credits nothing by itself; the count moves only once PurchaseSuccess
        // reports it.
        Assert.Equal(2000, Count("item01"));

        SingletonScript<UnityHandler>.Instance.PurchaseSuccess("0");
        Assert.Equal(2000 + ShooterData.Instance.SelectAll<Bucks>()[0].count, Count("item01"));

        Click("shop_01_close01");
        Click("mainmenu_01_frame21");
        Assert.Equal("STATE_GOLD", State);
        // the gold screen's first pack, not the cash screen's rows left under it: the store is asked for pack 6
        TextWriter output = Console.Out;
        StringWriter log = new StringWriter();
        Console.SetOut(log);
        try { Click("shop_01_btn10"); } finally { Console.SetOut(output); }
        Assert.Contains("Platform.Purchase(6)", log.ToString());
        SingletonScript<UnityHandler>.Instance.PurchaseSuccess("6");
        // Gold goes from its starting 30 by the first Golds pack's count.
        Assert.Equal(30 + ShooterData.Instance.SelectAll<Golds>()[0].count, Count("item02"));
    }

    [Fact]
    public void EnergyRefillsOnePerTenMinutesAndIsBoughtFullAndWithAnExtraSlot()
    {
        Boot();
        Click("mainmenu_01_frame20");
        Assert.Equal("STATE_MAIN", State);    // full: a toast only

        // Spending 2 of the full 10 leaves 8 and starts the refill timer.
        Assert.True(EnergyManager.Instance.CostEnergy(2));
        Assert.Equal(8, Count("item03"));
        // 599 s is just under ten minutes, so no unit yet; 2 s more pass the mark and add one.
        Player.Run("wait 599");
        Assert.Equal(8, Count("item03"));
        Player.Run("wait 2");
        Assert.Equal(9, Count("item03"));

        Click("mainmenu_01_frame20");
        Assert.Equal("STATE_ENERGY", State);
        Click("energy_01_btn11");
        // The full refill costs 10 gold and stops the energy timer, since energy is full.
        Assert.Equal(10, Count("item03"));
        Assert.Equal(30 - 10, Count("item02"));
        Assert.Null(BgTimer.Instance.GetItem(EnergyManager.ENERGY));

        // the extra slot costs 50 gold: the gold screen, then back on the energy screen with the gold the slot doubles the energy's limit
        // (the energy screen, closed by the refill, opens again once energy is spent)
        Assert.True(EnergyManager.Instance.CostEnergy(1));
        Click("mainmenu_01_frame20");
        Click("energy_01_btn12");
        Assert.Equal("STATE_GOLD", State);
        // 20 gold plus 30 makes the 50 the slot costs.
        Give("item02", 30);
        Click("shop_01_close01");
        Assert.Equal("STATE_ENERGY", State);
        Click("energy_01_btn12");
        Assert.Equal(1, Count("extra_slot"));
        Assert.Equal(20, ShooterData.Instance.GetEnergyInfo().count_limit);

        // the scene's energy label counts it, and a new load of the scene keeps its one energy manager: a refill gives one
        Assert.True(EnergyManager.Instance.CostEnergy(2));
        Application.LoadLevel(R.Scene.ShooterMain);
        Player.Run("wait 1");
        // 10 less 1 less 2 leaves 7, shown against the doubled limit of 20 after the reload.
        Assert.Equal("7/20", GameObject.Find("_UI").GetComponentInChildren<EnergyAdapter>().count.text);
        Player.Run("wait 601");
        // One refill unit after 601 s, from 7 to 8; a second energy manager would have added
        // another.
        Assert.Equal(8, Count("item03"));
    }

    [Fact]
    public void EnergyDueWhileTheGameWasClosedCountsEveryTenMinutesAndTheNextFromTheLastDue()
    {
        Boot();
        Assert.True(EnergyManager.Instance.CostEnergy(5));
        // back 25 minutes after the timer was due: units were due then, 10 and 20 minutes later; the next is due in 5
        BgTimer.Instance.GetItem(EnergyManager.ENERGY).time = DateTime.UtcNow.AddMinutes(-25);
        Player.Run("wait 1");
        // Units due 25, 15 and 5 minutes ago add three to the 5 left: 8.
        Assert.Equal(8, Count("item03"));
        Assert.InRange((BgTimer.Instance.GetItem(EnergyManager.ENERGY).time - DateTime.UtcNow).TotalMinutes, 4.9, 5);
    }
}

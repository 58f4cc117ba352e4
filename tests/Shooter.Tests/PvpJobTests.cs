using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using com.veltevia.gameserver.shooter;
using UnityEngine;
using Xunit;

/// <summary>The PvP jobs as the player runs them: typed clicks from the main menu against the server stand-in on loopback.</summary>
public class PvpJobTests : EngineFixture, IDisposable
{
    /// <summary>
    /// Port 0 lets the system pick a free port for each test's server; the game is given whatever
    /// server.Port turns out to be.
    /// </summary>
    readonly ShooterServer server = ShooterServer.Start(0);
    /// <summary>
    /// Filled only through the onRecv handler that NewPool adds, in the order the answers arrive,
    /// so tests can index it by position.
    /// </summary>
    readonly List<ShooterResponse> received = new List<ShooterResponse>();

    public PvpJobTests()
    {
        // The dispatcher the scene holds (kept over the scene loads); it hands the pool's answers to this test's thread.
        GameObject dispatcher = new GameObject("MainThreadDispatcher");
        UnityEngine.Object.DontDestroyOnLoad(dispatcher);
        dispatcher.AddComponent<UniRx.MainThreadDispatcher>();
        // This must come before NewPool, because the pool takes the server address when it is
        // made.
        Environment.SetEnvironmentVariable("SHOOTER_SERVER", "127.0.0.1:" + server.Port);
        NewPool();
    }

    /// <summary>
    /// The class lists IDisposable itself, so this hiding Dispose is the one called through the
    /// interface. It stops the server and clears the address before the base teardown runs.
    /// </summary>
    public new void Dispose()
    {
        server.Dispose();
        Environment.SetEnvironmentVariable("SHOOTER_SERVER", null);
        base.Dispose();
    }

    // The pool is made once per process with the address of its time; each test's game gets one for its own server.
    void NewPool()
    {
        // Clearing the private static instance makes the next Instance access build a fresh pool
        // with the current SHOOTER_SERVER. The handler is then added to that new pool only.
        typeof(ShooterClientPool).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        ShooterClientPool.Instance.onRecv += received.Add;
    }

    static string State
    {
        get { return ShooterUIManager.Instance.currentStateName; }
    }

    static string Toast
    {
        get { return Jalrinor.Cs.SingletonScript<UIToaster>.Instance.toastLabel.text; }
    }

    static string Text(string name)
    {
        return GameObjectPool.Instance.FindComponent<UILabel>(name).text;
    }

    // Frames in real time until the condition holds: the answers come from the server's threads.
    static bool FramesUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        // The wait is capped at ten seconds. The short sleep gives the server's threads time to
        // answer between frames.
        while (!condition() && watch.ElapsedMilliseconds < 10000)
        {
            Engine.Frame();
            Thread.Sleep(5);
        }
        // Thirty more frames let the screen settle. The condition is then checked again, so a
        // state that held only for a moment, or a timeout, returns false.
        Engine.Frames(30);
        return condition();
    }

    // The main menu, tutorials done, the daily reward closed; then the PvP button and the name dialog's OK.
    static void ClickPvp()
    {
        Engine.Placeholders = true;
        PlayerPrefs.SetInt(GameContext.TUTORIALS_MISSION, 1);
        PlayerPrefs.SetInt(GameContext.TUTORIALS_UPGRADE, 1);
        Player.RegisterScenes();
        Application.LoadLevel(R.Scene.ShooterLoading);
        Player.Run("frames 60");
        // The daily reward may or may not show. Close it at most three times, and stop as soon as
        // another screen is up.
        for (int i = 0; i < 3 && State == "STATE_DAILYREWARD"; i++)
        {
            Player.Run("click dailyreward_01_close01");
            Player.Run("frames 30");
        }
        Player.Run("click mainmenu_01_btn06");
        Player.Run("frames 30");
        Player.Run("click positiveBtn");
    }

    void EnterPvp()
    {
        ClickPvp();
        Assert.True(FramesUntil(() => State == "STATE_PVP"), State);
    }

    [Fact]
    public void EnteringPvpAddsThePlayerAndShowsTheEnemiesARefreshAsksAgain()
    {
        EnterPvp();

        // Entering must cost exactly one request, the login. Single fails on none and on more than
        // one.
        Assert.Equal(ShooterResponseCode.RESPONSE_RESULT_LOGIN, received.Single().Code);
        Assert.Equal(GameContext.Instance.player_name, Text("playerName"));
        Assert.Equal(ShooterServer.START_MEDALS.ToString(), Text("playerMedal"));
        PvpEnemiesAdapter enemies = GameObjectPool.Instance.FindComponent<PvpEnemiesAdapter>(R.GameObject.PvpEnemiesAdapter);
        // The list views must follow the enemies in rank order, and each label carries the "Name:"
        // prefix.
        Assert.Equal(received[0].Enemies.EnemiesList.OrderBy(e => e.Rank).Select(e => "Name:" + e.Name), enemies.Views.Select(v => v.transform.Find("pvp_enemyname1").GetComponent<UILabel>().text));

        Player.Run("click pvp_pvprefreshButton");

        // Waiting for a second answer is needed here: State is already STATE_PVP before the
        // refresh, so State alone would pass at once.
        Assert.True(FramesUntil(() => received.Count == 2 && State == "STATE_PVP"), State);
        Assert.Equal(ShooterResponseCode.RESPONSE_RESULT_GET_RANK, received[1].Code);
        // The refresh asks again for the same player instead of adding a new one.
        Assert.Equal(received[0].Player.PublicId, received[1].Player.PublicId);
    }

    [Fact]
    public void WithTheServerStoppedEnteringPvpToastsAndLeavesTheNetworkScreen()
    {
        // Bind to port 0 to learn a free port, then stop the listener, so the game's connection
        // finds nothing listening there.
        TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
        closed.Start();
        int port = ((IPEndPoint)closed.LocalEndpoint).Port;
        closed.Stop();
        Environment.SetEnvironmentVariable("SHOOTER_SERVER", "127.0.0.1:" + port);
        // A new pool is needed because the one made in the constructor still holds the running
        // server's address.
        NewPool();

        ClickPvp();

        // NetState's error path: the toast, and back once from the network screen to the menu it came from
        Assert.True(FramesUntil(() => Toast == "Connect server failed!"));
        Assert.Equal("STATE_MAIN", State);
        Assert.Empty(received);
    }

    // The first enemy's fire button, the ready screen's start: the loading and terrain scenes, the enemy spawned.
    static void StartFight()
    {
        Player.Run("click pvp_enemyfire1Button");
        Player.Run("frames 30");
        Assert.Equal("STATE_READY", State);
        Player.Run("click ready_01_start01");
        // These 300 frames cover the loading scene and the terrain scene before play begins.
        Player.Run("frames 300");
        Assert.Equal("STATE_PLAYING", State);
    }

    [Fact]
    public void APvpFightIsWonByKillingTheEnemyAndLostOnTimeOutTheResultsSentWithFight()
    {
        // a low-tier device (854x480): the rival throws no grenades and has a third of its HP; the game keeps the aim point (the screen's centre) in a static
        FieldInfo aim = typeof(InputSoldierController).GetField("aimPosition", BindingFlags.NonPublic | BindingFlags.Static);
        // The aim point is reset before the fight and again in finally, so no other test starts
        // with a leftover value.
        aim.SetValue(null, Vector2.zero);
        try { Fight(); }
        finally { aim.SetValue(null, Vector2.zero); }
    }

    void Fight()
    {
        EnterPvp();
        // The first enemy by rank is the one behind pvp_enemyfire1Button. The name and level
        // checks below rely on that.
        ShooterResponse.Types.ShooterUser enemy = received[0].Enemies.EnemiesList.OrderBy(e => e.Rank).First();
        StartFight();
        Assert.Equal((int)MissionType.PVP, ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying").missionInfo.type);
        AISoldierController soldier = UnityEngine.Object.FindObjectOfType<AISoldierController>();
        Assert.Equal(enemy.Name, soldier.characterInfo.name);
        Assert.Equal(enemy.Level, soldier.characterInfo.level);

        // aim, then hold the trigger until the enemy falls (the player has the HP to outlast its fire)
        for (int i = 0; i < 20 && soldier.characterInfo.currentHp > 0; i++)
            foreach (string line in new[] { "press war_01_fire_01", "frames 5", "press war_01_fire_01", "frames 60", "release war_01_fire_01", "frames 30" }) Player.Run(line);
        // the enemy falls; the win screen comes a moment later
        Assert.True(FramesUntil(() => State == "STATE_PVP_WIN"), State);
        // Only one fight has been sent so far, so the first fight answer is the win.
        ShooterResponse fight = received.First(r => r.Code == ShooterClient.SHOOTER_FIGHT);
        // A win adds the enemy's MedalReward to the starting medals; for example, 20 + 15 gives
        // 35.
        Assert.Equal(ShooterServer.START_MEDALS + enemy.MedalReward, fight.Player.Medal);
        Assert.Equal("You Win!", Text("pvpwin_01_rank"));
        Assert.Equal(enemy.MedalReward.ToString(), Text("pvpwin_01_txt01"));

        // back in PvP, the medals the server holds; the same enemy again, the time let run out
        Player.Run("frames 60");
        Player.Run("click pvpwin_01_btn01");
        Assert.True(FramesUntil(() => State == "STATE_PVP" && Text("playerMedal") == received.Last().Player.Medal.ToString()), State);
        // Count the fight answers now, so the loss can be recognised as the next one.
        int medals = received.Last().Player.Medal, fights = received.Count(r => r.Code == ShooterClient.SHOOTER_FIGHT);
        StartFight();
        // One second past the game timer's target makes sure time runs out.
        Player.Run("wait " + (GameManager.Instance.gameTimer.targetTime + 1));

        // A loss is sent as a fight too. Waiting for one more fight answer keeps the medal check
        // from reading the win's answer.
        Assert.True(FramesUntil(() => received.Count(r => r.Code == ShooterClient.SHOOTER_FIGHT) == fights + 1 && State == "STATE_PVP_LOSE"), State);
        // Losing leaves the medals the server held before the fight.
        Assert.Equal(medals, received.Last().Player.Medal);
        Assert.Equal("You Lose!", Text("pvplose_01_rank"));
    }

    [Fact]
    public void TheShopSellsForMedalsAndRefusesWhenTheyAreTooFew()
    {
        EnterPvp();
        // Take the count before buying, because earlier play may already have given fragments.
        int parts = ShooterData.Instance.GetItemInfo("Fragment3").count;
        Player.Run("click pvp_pvpshopButton");
        Engine.Frames(30);
        Assert.Equal("STATE_PVP_SHOP", State);

        // The first item, Part 3 for 20 medals: all the player has.
        Player.Run("click pvpshop_01_btn10");

        Assert.True(FramesUntil(() => State == "STATE_CHEST_REWARD1"), State);
        Assert.Equal(parts + 1, ShooterData.Instance.GetItemInfo("Fragment3").count);
        Assert.Equal("0", Text("playerMedal"));

        Player.Run("click chestreward1_dialog_btn01");
        Engine.Frames(30);
        // With 0 medals left, the same purchase must be refused.
        Player.Run("click pvpshop_01_btn10");

        Assert.True(FramesUntil(() => Toast == "Medal not enough"));
        Assert.Equal("STATE_PVP_SHOP", State);
        Assert.Equal(parts + 1, ShooterData.Instance.GetItemInfo("Fragment3").count);
    }

    [Fact]
    public void TheWeeklyPrizeIsShownAndAfterTheWeekCollectedOnce()
    {
        EnterPvp();
        Player.Run("click pvp_pvprewardButton");
        Engine.Frames(30);

        Assert.Equal("STATE_PVP_PRIZE", State);
        Assert.Equal(new[] { "Top 3", "Top 10", "Top 50" }, GameObjectPool.Instance.FindComponent<PvpRewardAdapter>(R.GameObject.PvpRewardAdapter).Views
            .Select(v => v.transform.Find("weeklyprize_01_label01/weeklyprize_01_txt02").GetComponent<UILabel>().text));

        Player.Run("click weeklyprize_01_close01");
        Engine.Frames(30);
        // The week is closed on the server while the player is away from the prize screen; only
        // the refresh brings the result.
        server.CloseWeek();
        int money = ShooterData.Instance.GetItemInfo(ShooterData.ID_MONEY).count;
        Player.Run("click pvp_pvprefreshButton");

        Assert.True(FramesUntil(() => State == "STATE_PVP_REWARDED"), State);
        Assert.Equal("Weekly Prize Winner\n[00ff00]Rank:  #13[-]", GameObject.Find("PvpRewardedTipsDialog/titleLabel").GetComponent<UILabel>().text);

        Player.Run("click PvpRewardedTipsDialog/positiveBtn");

        Assert.True(FramesUntil(() => received.Last().Code == ShooterClient.SHOOTER_REWARDED && State == "STATE_PVP"), State);
        // The prize for rank 13 pays 2000 money and 20 medals on top of the starting medals.
        Assert.Equal(money + 2000, ShooterData.Instance.GetItemInfo(ShooterData.ID_MONEY).count);
        Assert.Equal((ShooterServer.START_MEDALS + 20).ToString(), Text("playerMedal"));
        // Once collected, later answers carry no rewards, so the prize cannot be claimed twice.
        Assert.False(received.Last().HasRewards);
    }
}

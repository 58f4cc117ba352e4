/*
 * Runs a ShooterClientPool against a ShooterServer started for each test, and checks logins,
 * refreshes, fights, shop purchases, weekly prizes and the connection states reported. The pool
 * finds the server's port through SHOOTER_SERVER, which is set before the pool is made. Answers
 * and states reach the test only through MainThreadDispatcher, so each wait advances Engine frames
 * until a condition holds or about ten seconds pass. The last tests drive SocketClient,
 * MongoSocketClient and yXClientTest directly, against TcpListeners on loopback ports the system
 * picks.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using com.veltevia.gameserver;
using com.veltevia.gameserver.shooter;
using jalriNor.Net;
using jalriNor.Net.Mongo;
using UniRx;
using UnityEngine;
using Xunit;

public class NetworkTests : EngineFixture, IDisposable
{
    /// <summary>
    /// xUnit creates a new instance per test, so each test gets its own server; the port it reports
    /// is the one the clients use.
    /// </summary>
    readonly ShooterServer server = ShooterServer.Start(0);
    readonly ShooterClientPool pool;
    readonly List<NetworkState> states = new List<NetworkState>();

    public NetworkTests()
    {
        // The dispatcher the scene holds; the pool hands answers and states to the main thread through it.
        new GameObject("MainThreadDispatcher").AddComponent<MainThreadDispatcher>();
        // NewClient reads SHOOTER_SERVER each time it builds a client, so the variable is set
        // before the pool exists.
        Environment.SetEnvironmentVariable("SHOOTER_SERVER", "127.0.0.1:" + server.Port);
        pool = new ShooterClientPool();
        // Records every state change, in order of delivery.
        pool.onNetWorkStateChange += states.Add;
    }

    /// <summary>
    /// The new keyword hides EngineFixture's Dispose: this one stops the server and clears
    /// SHOOTER_SERVER before running the base cleanup.
    /// </summary>
    public new void Dispose()
    {
        server.Dispose();
        Environment.SetEnvironmentVariable("SHOOTER_SERVER", null);
        base.Dispose();
    }

    /// <summary>
    /// Runs a frame and sleeps 5 ms per loop, until the condition holds or 10000 ms pass; the final
    /// call means a condition met on the last frame still counts.
    /// </summary>
    static bool FramesUntil(Func<bool> condition)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!condition() && watch.ElapsedMilliseconds < 10000)
        {
            Engine.Frame();
            Thread.Sleep(5);
        }
        return condition();
    }

    // The request sent through the pool, and the answer onRecv hands over on the main thread.
    ShooterResponse Send(ShooterRequest request)
    {
        ShooterResponse response = null;
        int thread = Thread.CurrentThread.ManagedThreadId;
        // The handler asserts it runs on the thread that called Send, which holds only if the
        // answer came through the dispatcher during Engine.Frame.
        Action<ShooterResponse> onRecv = r => { Assert.Equal(thread, Thread.CurrentThread.ManagedThreadId); response = r; };
        pool.onRecv += onRecv;
        try
        {
            pool.SendRequest(request);
            Assert.True(FramesUntil(() => response != null), "no answer");
        }
        finally
        {
            // Removed in finally, so a failed wait doesn't leave a handler that would grab the
            // answer to a later Send.
            pool.onRecv -= onRecv;
        }
        // The server must echo the session the request carried.
        Assert.Equal(request.Session, response.Session);
        return response;
    }

    [Fact]
    public void PoolAddsTheUserAndARefreshGivesRankedEnemies()
    {
        // The server is new, so it doesn't know the session yet and the refresh is refused.
        Assert.Equal(ResponseCode.SESSION_INVALID, Send(pool.RefreshUser()).Code);

        ShooterResponse login = Send(pool.AddOrUpdateUser("Sniper"));

        Assert.Equal(ShooterResponseCode.RESPONSE_RESULT_LOGIN, login.Code);
        Assert.Equal("Sniper", login.Player.Name);
        Assert.Equal(ShooterServer.START_MEDALS, login.Player.Medal);
        Assert.Equal(GameContext.Instance.player_weapon1, login.Player.Weapon1);
        Assert.NotEmpty(login.ShopItems.ShopItemList);
        Assert.NotEmpty(login.RewardInfos.RewardInfoList);
        Assert.False(login.HasRewards);
        // Only the last three states are compared, because the earlier refresh added states of its
        // own.
        Assert.Equal(new[] { NetworkState.CONNECTING, NetworkState.CONNECTED, NetworkState.DISCONNECTED }, states.Skip(states.Count - 3).ToArray());

        ShooterResponse refresh = Send(pool.RefreshUser());

        Assert.Equal(ShooterResponseCode.RESPONSE_RESULT_GET_RANK, refresh.Code);
        Assert.Equal(login.Player.PublicId, refresh.Player.PublicId);
        // Three enemies, each with a lower rank number than the player's and three rewards, at
        // least one of them a RewardKey_PVP_0 item.
        Assert.Equal(3, refresh.Enemies.EnemiesList.Count);
        Assert.All(refresh.Enemies.EnemiesList, e =>
        {
            Assert.True(e.Rank < refresh.Player.Rank);
            Assert.Equal(3, e.Rewards.RewardList.Count);
            Assert.Contains(e.Rewards.RewardList, r => r.ItemId.StartsWith("RewardKey_PVP_0"));
        });
    }

    [Fact]
    public void AWinGivesMedalsAndRankAndTheShopTakesMedalsUntilTooFew()
    {
        ShooterResponse login = Send(pool.AddOrUpdateUser("Sniper"));
        ShooterResponse.Types.ShooterUser enemy = login.Enemies.EnemiesList[0];

        ShooterResponse won = Send(pool.Fight(enemy.PublicId, ShooterClient.FIGHT_WIN));
        ShooterResponse lost = Send(pool.Fight(enemy.PublicId, ShooterClient.FIGHT_LOSE));

        Assert.Equal(ShooterClient.SHOOTER_FIGHT, won.Code);
        // A win adds that enemy's MedalReward to START_MEDALS and lowers the rank number; the loss
        // that follows leaves the medal count as it was.
        Assert.Equal(ShooterServer.START_MEDALS + enemy.MedalReward, won.Player.Medal);
        Assert.True(won.Player.Rank < login.Player.Rank);
        Assert.Equal(won.Player.Medal, lost.Player.Medal);

        // The first purchase of Fragment3 takes 20 medals and yields one item; the second is
        // refused and the medal count is unchanged.
        ShooterResponse bought = Send(pool.Consume("Fragment3"));
        ShooterResponse refused = Send(pool.Consume("Fragment3"));

        Assert.Equal(ResponseCode.CONSUME, bought.Code);
        Assert.True(bought.Consume.Done);
        Assert.Equal(1, bought.Consume.ItemCount);
        Assert.Equal(won.Player.Medal - 20, bought.Player.Medal);
        Assert.False(refused.Consume.Done);
        Assert.Equal(bought.Player.Medal, refused.Player.Medal);
    }

    [Fact]
    public void RequestsSentTogetherAreEachAnsweredTheThirdWhenAClientIsFree()
    {
        Send(pool.AddOrUpdateUser("Sniper"));
        List<ShooterResponse> answers = new List<ShooterResponse>();
        pool.onRecv += answers.Add;

        // Sends POOL_COUNT + 1 = 3 requests without waiting, one more than there are clients, and
        // all three must come back as rank answers.
        for (int i = 0; i < ShooterClientPool.POOL_COUNT + 1; i++) pool.SendRequest(pool.RefreshUser());

        Assert.True(FramesUntil(() => answers.Count == ShooterClientPool.POOL_COUNT + 1), answers.Count + " answers");
        Assert.All(answers, a => Assert.Equal(ShooterResponseCode.RESPONSE_RESULT_GET_RANK, a.Code));
    }

    [Fact]
    public void TheWeeksPrizeComesWithTheLoginAndIsCollectedOnce()
    {
        Send(pool.AddOrUpdateUser("Sniper"));
        // Ends the week on the server, so the next login carries the prize.
        server.CloseWeek();

        // A null name sends SHOOTER_UPDATE_USER for the player already added, instead of adding a
        // new one.
        ShooterResponse login = Send(pool.AddOrUpdateUser(null));

        Assert.True(login.HasRewards);
        Assert.Contains(login.Rewards.RewardList, r => r.ItemId == "medal");
        // RewardRank is compared after adding one, so a RewardRank of 0 must fall in the band
        // whose RankMin is 1; exactly one band may match, and the prize must list that band's
        // items.
        ShooterResponse.Types.RewardInfo band = login.RewardInfos.RewardInfoList.Single(i => i.RankMin <= login.RewardRank + 1 && login.RewardRank + 1 <= i.RankMax);
        Assert.Equal(band.Rewards.RewardList.Select(r => r.ItemId), login.Rewards.RewardList.Select(r => r.ItemId));
        Assert.True(login.RewardInfos.EndTime > login.RewardInfos.CurrentTime);

        ShooterResponse rewarded = Send(pool.Rewarded());

        Assert.Equal(ShooterClient.SHOOTER_REWARDED, rewarded.Code);
        // Collecting adds the count of the medal item to the login's medals; a second collection
        // returns GET_PVP_REWARD_ERROR, and a refresh no longer shows a prize.
        Assert.Equal(login.Player.Medal + login.Rewards.RewardList.Single(r => r.ItemId == "medal").ItemCount, rewarded.Player.Medal);
        Assert.Equal(ResponseCode.GET_PVP_REWARD_ERROR, Send(pool.Rewarded()).Code);
        Assert.False(Send(pool.RefreshUser()).HasRewards);
    }

    [Fact]
    public void WithTheServerStoppedThePoolReportsAnError()
    {
        // The server is stopped before anything is sent, so the connection attempt fails.
        server.Dispose();

        pool.SendRequest(pool.AddOrUpdateUser("Sniper"));

        Assert.True(FramesUntil(() => states.Contains(NetworkState.ERROR)));
    }

    [Fact]
    public void SocketClientIsClosedThenConnectedThenDisconnectedWhenTheServerCloses()
    {
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            SocketClient client = new SocketClient("key", "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            ManualResetEvent received = new ManualResetEvent(false);
            client.postRecv += c => received.Set();
            Assert.Equal(NetworkState.CLOSED, client.netWorkState);

            client.Connect();
            TcpClient accepted = listener.AcceptTcpClient();

            Assert.Equal(NetworkState.CONNECTED, client.netWorkState);
            // Closing the accepted side ends the client's read; postRecv signals the event, and
            // the state must then be DISCONNECTED, waiting up to 5 s.
            accepted.Close();
            Assert.True(received.WaitOne(5000));
            Assert.Equal(NetworkState.DISCONNECTED, client.netWorkState);
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void SocketClientTimesOutAfterItsSecondsAgainstAListenerThatNeverAnswers()
    {
        // A listener that accepts nothing: once its queue is full, the system drops further connection attempts unanswered.
        Socket listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        listener.Bind(new IPEndPoint(IPAddress.Loopback, 0));
        listener.Listen(0);
        int port = ((IPEndPoint)listener.LocalEndPoint).Port;
        List<TcpClient> queued = new List<TcpClient>();
        try
        {
            // Fills the accept queue: up to eight connections, stopping at the first one not
            // completed within 300 ms.
            for (int i = 0; i < 8; i++)
            {
                TcpClient filler = new TcpClient();
                queued.Add(filler);
                if (!filler.BeginConnect(IPAddress.Loopback, port, null, null).AsyncWaitHandle.WaitOne(300)) break;
            }
            // The last argument is taken as a timeout of 1 second, so Connect must end in TIMEOUT
            // after 900 to 5000 ms.
            SocketClient client = new SocketClient("key", "127.0.0.1", port, 1);
            Stopwatch watch = Stopwatch.StartNew();

            client.Connect();

            Assert.Equal(NetworkState.TIMEOUT, client.netWorkState);
            Assert.InRange(watch.ElapsedMilliseconds, 900, 5000);
        }
        finally
        {
            // Closing the queued fillers and the listening socket frees the port and its queue.
            queued.ForEach(c => c.Close());
            listener.Close();
        }
    }

    [Fact]
    public void MongoSocketClientSendsAStringAndDecodesTheAnswer()
    {
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            byte[] got = new byte[64];
            int count = 0;
            // Reads what the client sends, answers with UTF-8 text containing a non-ASCII
            // character, and closes.
            new Thread(() =>
            {
                using (TcpClient echo = listener.AcceptTcpClient())
                {
                    count = echo.GetStream().Read(got, 0, got.Length);
                    // GetByteCount gives the encoded length: 7 bytes for "pong ü", because ü takes
                    // two bytes in UTF-8, against 6 characters.
                    echo.GetStream().Write(Encoding.UTF8.GetBytes("pong ü"), 0, Encoding.UTF8.GetByteCount("pong ü"));
                }
            }) { IsBackground = true }.Start();
            MongoSocketClient client = new MongoSocketClient("key", "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
            object answer = null;
            ManualResetEvent decoded = new ManualResetEvent(false);
            // There is no dispatcher between this client and the test, so a ManualResetEvent
            // signals the decode from whichever thread it runs on.
            client.postDecode += (bytes, obj) => { answer = obj; decoded.Set(); };

            client.Connect();
            client.SendMessage("ping");

            Assert.True(decoded.WaitOne(5000));
            // The listener must have received exactly the UTF-8 bytes of "ping", with nothing
            // added.
            Assert.Equal("ping", Encoding.UTF8.GetString(got, 0, count));
            Assert.Equal("pong ü", (string)answer);
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void YXClientTestSendsItsRequestToTheServerTheSettingNames()
    {
        // A local HTTP server: reads the request's head, answers and closes.
        TcpListener http = new TcpListener(IPAddress.Loopback, 0);
        http.Start();
        string requestLine = null;
        new Thread(() =>
        {
            using (TcpClient client = http.AcceptTcpClient())
            {
                StringBuilder head = new StringBuilder();
                while (!head.ToString().EndsWith("\r\n\r\n")) head.Append((char)client.GetStream().ReadByte());
                requestLine = head.ToString().Split('\r')[0];
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 10\r\nConnection: close\r\n\r\nregistered");
                client.GetStream().Write(answer, 0, answer.Length);
            }
        }) { IsBackground = true }.Start();
        List<string> log = new List<string>();
        Action<string, LogType> logHandler = Engine.LogHandler;
        // Log lines are captured under a lock because they may be added off the test thread; the
        // previous handler is restored in finally.
        Engine.LogHandler = (message, type) => { lock (log) log.Add(message); };
        Environment.SetEnvironmentVariable("YX_CLIENT_SERVER", "127.0.0.1:" + ((IPEndPoint)http.LocalEndpoint).Port);
        try
        {
            new GameObject("yXClientTest").AddComponent<yXClientTest>();

            // Waits for the log line starting with "obj:", which must carry the whole raw reply:
            // status line, headers and body.
            Assert.True(FramesUntil(() => { lock (log) return log.Any(l => l.StartsWith("obj:")); }));
        }
        finally
        {
            Engine.LogHandler = logHandler;
            Environment.SetEnvironmentVariable("YX_CLIENT_SERVER", null);
            http.Stop();
        }
        // The request line must be a GET to /register with a query string.
        Assert.StartsWith("GET /register?", requestLine);
        string obj = log.Single(l => l.StartsWith("obj:"));
        Assert.StartsWith("obj:HTTP/1.1 200 OK", obj);
        Assert.EndsWith("\r\n\r\nregistered", obj);
    }
}

// Stand-in for the PvP game server (com.veltevia.gameserver, not in the repository): answers ShooterClient's requests on 127.0.0.1 from an in-memory table.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using com.veltevia.gameserver;
using com.veltevia.gameserver.shooter;
using jalriNor.Net.Protocol;
using Types = com.veltevia.gameserver.shooter.ShooterResponse.Types;

/// <summary>
/// One request per connection, as ShooterProtocol frames it: the header {SERVER_VERSION, REQUEST_TYPE_SHOOTER, SHOOTER_DEFAULT, 0},
/// a 4-byte little-endian length and a ShooterRequest. The answer is a 4-byte little-endian length and a ShooterResponse with the
/// request's session; then the server closes the connection, which tells the client that the answer is whole.
/// Players are known by their session. The table holds them and a few ranked bots; the rank is the place by score (0 = first).
/// Each week the players are given the prize of their rank's band, which they collect with REWARDED.
/// </summary>
public class ShooterServer : IDisposable
{
    public const int START_MEDALS = 20;

    public class User
    {
        public string PublicId;
        public string Name;
        public int Level;
        public long Score;
        public int Medal;
        public string Weapon1 = "WeaponInfo_01";
        public string Weapon2 = "WeaponInfo_02";
        public string Weapon1Levels = "1,1,1,1";
        public string Weapon2Levels = "1,1,1,1";
        public List<string> Challengers = new List<string>();
        public Types.Rewards Prize;
        public long PrizeRank;
    }

    // Shop items: item id (an ItemInfo of the game), title, icon, count, price in medals.
    static readonly object[][] SHOP = {
        new object[] { "Fragment3", "Part 3", "UI/All0.part_03", 1, 20 },
        new object[] { "Fragment4", "Part 4", "UI/All0.part_04", 1, 20 },
        new object[] { "Fragment5", "Part 5", "UI/All0.part_05", 1, 30 },
        new object[] { "Fragment6", "Part 6", "UI/All0.part_06", 1, 30 },
        new object[] { "item02", "Gold", "UI/All0.gold_02", 10, 50 },
    };

    // The weekly prize by rank band (first and last place, 1-based): title, and three rewards of item id, icon, count.
    static readonly object[][] PRIZES = {
        new object[] { 1, 3, "Top 3", "item02", "UI/All0.gold_02", 100, "medal", "UI/All0.medal_01", 100, "Fragment6", "UI/All0.part_06", 5 },
        new object[] { 4, 10, "Top 10", "item02", "UI/All0.gold_02", 50, "medal", "UI/All0.medal_01", 50, "Fragment5", "UI/All0.part_05", 3 },
        new object[] { 11, 50, "Top 50", "item01", "UI/All0.money_02", 2000, "medal", "UI/All0.medal_01", 20, "Fragment4", "UI/All0.part_04", 1 },
    };

    static readonly string[] BOTS = { "Viper", "Ghost", "Hawk", "Raven", "Cobra", "Wolf", "Falcon", "Jackal", "Shadow", "Reaper", "Blade", "Tiger" };

    readonly TcpListener listener;
    readonly List<User> users = new List<User>();
    readonly Dictionary<string, User> sessions = new Dictionary<string, User>();
    readonly long weekMillis;
    long weekStart;
    long weekEnd;

    public int Port { get; private set; }

    /// <summary>Listens on 127.0.0.1 at that port (0: a free one, see Port); a week lasts weekSeconds.</summary>
    public static ShooterServer Start(int port, long weekSeconds = 7 * 24 * 3600)
    {
        return new ShooterServer(port, weekSeconds);
    }

    ShooterServer(int port, long weekSeconds)
    {
        for (int i = 0; i < BOTS.Length; i++)
        {
            users.Add(new User
            {
                PublicId = "bot" + (i + 1), Name = BOTS[i], Level = 12 - i, Score = 1105 - 100 * i, Medal = 100,
                Weapon1 = "WeaponInfo_0" + (i % 3 * 2 + 1), Weapon2 = "WeaponInfo_0" + (i % 3 * 2 + 2),
            });
        }
        weekMillis = weekSeconds * 1000;
        weekStart = Now();
        weekEnd = weekStart + weekMillis;

        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(() =>
        {
            while (true)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }) { IsBackground = true }.Start();
    }

    public void Dispose()
    {
        listener.Stop();
    }

    static long Now()
    {
        return BgTimer.BgTimerItem.DateTimeToJavaTimeStamp(DateTime.UtcNow);
    }

    static byte[] Read(Stream stream, int count)
    {
        byte[] bytes = new byte[count];
        for (int read = 0, n; read < count; read += n)
        {
            if ((n = stream.Read(bytes, read, count - read)) <= 0) return null;
        }
        return bytes;
    }

    void Serve(TcpClient client)
    {
        try
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                byte[] head = Read(stream, 8);
                if (head == null || head[0] != ShooterClient.SERVER_VERSION || head[1] != ShooterClient.REQUEST_TYPE_SHOOTER) return;
                byte[] body = Read(stream, AbsEncoder.LittleEndian(head.Skip(4).ToArray()));
                if (body == null) return;
                byte[] answer = Answer(ShooterRequest.ParseFrom(body)).ToByteArray();
                byte[] package = AbsEncoder.LittleEndian(answer.Length).Concat(answer).ToArray();
                stream.Write(package, 0, package.Length);
                client.Client.Shutdown(SocketShutdown.Send);
            }
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("ShooterServer: " + e.Message);
        }
    }

    public ShooterResponse Answer(ShooterRequest request)
    {
        lock (users)
        {
            while (Now() >= weekEnd) CloseWeek();
            ShooterResponse.Builder response = new ShooterResponse.Builder();
            response.Session = request.Session;
            User user;
            sessions.TryGetValue(request.Session, out user);
            if (request.Code == ShooterClient.SHOOTER_ADD_USER || request.Code == ShooterClient.SHOOTER_UPDATE_USER)
            {
                if (user == null)
                {
                    user = new User { PublicId = "p" + (sessions.Count + 1), Name = request.Name, Medal = START_MEDALS };
                    users.Add(user);
                    sessions[request.Session] = user;
                }
                if (request.Name != "") user.Name = request.Name;
                if (request.Weapon1 != "") user.Weapon1 = request.Weapon1;
                if (request.Weapon2 != "") user.Weapon2 = request.Weapon2;
                user.Level = request.Level;
                return Full(response, user, ShooterResponseCode.RESPONSE_RESULT_LOGIN);
            }
            if (user == null)
            {
                response.Code = ResponseCode.SESSION_INVALID;
                return response.Build();
            }
            response.Player = ToMessage(user, null);
            switch (request.Code)
            {
                case ShooterClient.SHOOTER_REFRESH_USER:
                    return Full(response, user, ShooterResponseCode.RESPONSE_RESULT_GET_RANK);
                case ShooterClient.SHOOTER_FIGHT:
                    response.Code = ShooterClient.SHOOTER_FIGHT;
                    User enemy = users.Find(u => u.PublicId == request.EnemyId);
                    if (enemy != null)
                    {
                        int reward = Band(enemy).Item1;
                        if (request.Result == ShooterClient.FIGHT_WIN)
                        {
                            user.Medal += reward;
                            user.Score += reward;
                        }
                        else
                        {
                            enemy.Score += reward;
                        }
                        if (!enemy.Challengers.Contains(user.PublicId)) enemy.Challengers.Add(user.PublicId);
                        response.Player = ToMessage(user, null);
                    }
                    return response.Build();
                case ShooterClient.SHOOTER_SHOP_CONSUME:
                    response.Code = ShooterResponseCode.RESPONSE_RESULT_BUY_SHOP;
                    object[] item = SHOP.FirstOrDefault(i => (string)i[0] == request.Consume.ItemId);
                    Types.Consume.Builder consume = new Types.Consume.Builder();
                    consume.ItemId = request.Consume.ItemId;
                    if (item != null && user.Medal >= (int)item[4])
                    {
                        user.Medal -= (int)item[4];
                        consume.ItemCount = (int)item[3];
                        consume.Done = true;
                        response.Player = ToMessage(user, null);
                    }
                    response.Consume = consume.Build();
                    return response.Build();
                case ShooterClient.SHOOTER_SHOP_ITEMS:
                    response.Code = ShooterResponseCode.RESPONSE_RESULT_GET_SHOP;
                    response.ShopItems = ShopItems();
                    return response.Build();
                case ShooterClient.SHOOTER_REWARD_INFOS:
                    response.Code = ShooterResponseCode.RESPONSE_RESULT_GET_REWARD_INFO;
                    response.RewardInfos = RewardInfos();
                    return response.Build();
                case ShooterClient.SHOOTER_REWARDED:
                    if (user.Prize == null)
                    {
                        response.Code = ResponseCode.GET_PVP_REWARD_ERROR;
                        return response.Build();
                    }
                    // Medals and score are the server's to give; the game gives itself the items (MainUIHandler.CheckReward).
                    user.Medal += user.Prize.RewardList.Where(r => r.ItemId == "medal").Sum(r => r.ItemCount);
                    user.Score += user.Prize.RewardList.Where(r => r.ItemId == "score").Sum(r => r.ItemCount);
                    user.Prize = null;
                    response.Code = ShooterClient.SHOOTER_REWARDED;
                    response.Player = ToMessage(user, null);
                    return response.Build();
                default:
                    response.Code = ShooterClient.SHOOTER_ERROR;
                    return response.Build();
            }
        }
    }

    /// <summary>Ends the week: each player is given the prize of the band of their rank, and a new week starts.</summary>
    public void CloseWeek()
    {
        lock (users)
        {
            foreach (User user in sessions.Values)
            {
                long rank = Rank(user);
                object[] band = PRIZES.FirstOrDefault(p => rank + 1 >= (int)p[0] && rank + 1 <= (int)p[1]);
                if (band == null) continue;
                user.Prize = Rewards(band, 3);
                user.PrizeRank = rank;
            }
            weekStart = weekEnd;
            weekEnd = weekStart + weekMillis;
        }
    }

    long Rank(User user)
    {
        return users.Count(u => u.Score > user.Score);
    }

    // An enemy's medal reward and the game's reward key for beating them, by their rank.
    Tuple<int, string> Band(User enemy)
    {
        long rank = Rank(enemy);
        return rank < 3 ? Tuple.Create(30, "RewardKey_PVP_03") : rank < 10 ? Tuple.Create(20, "RewardKey_PVP_02") : Tuple.Create(10, "RewardKey_PVP_01");
    }

    static Types.Reward Reward(string id, string icon, int count)
    {
        Types.Reward.Builder reward = new Types.Reward.Builder();
        reward.ItemId = id;
        reward.ItemTitle = id;
        reward.ItemIcon = icon;
        reward.ItemCount = count;
        return reward.Build();
    }

    // Three rewards of id, icon, count each, from that index of a row.
    static Types.Rewards Rewards(object[] row, int from)
    {
        Types.Rewards.Builder rewards = new Types.Rewards.Builder();
        for (int i = from; i < from + 9; i += 3)
        {
            rewards.AddReward(Reward((string)row[i], (string)row[i + 1], (int)row[i + 2]));
        }
        return rewards.Build();
    }

    // A user as others see them; as an enemy of that player, with what beating them gives.
    Types.ShooterUser ToMessage(User user, User player)
    {
        Types.ShooterUser.Builder message = new Types.ShooterUser.Builder();
        message.PublicId = user.PublicId;
        message.Name = user.Name;
        message.Score = user.Score;
        message.Rank = Rank(user);
        message.Level = user.Level;
        message.Medal = user.Medal;
        message.Challengers = string.Join(",", user.Challengers.ToArray());
        message.Weapon1 = user.Weapon1;
        message.Weapon2 = user.Weapon2;
        message.Weapon1Levels = user.Weapon1Levels;
        message.Weapon2Levels = user.Weapon2Levels;
        if (player != null)
        {
            Tuple<int, string> band = Band(user);
            message.MedalReward = band.Item1;
            message.Rewards = Rewards(new object[] { "medal", "UI/All0.medal_01", band.Item1, "score", "UI/All0.score_01", band.Item1, band.Item2, "UI/All0.part_03", 1 }, 0);
        }
        return message.Build();
    }

    Types.ShopItems ShopItems()
    {
        Types.ShopItems.Builder items = new Types.ShopItems.Builder();
        foreach (object[] row in SHOP)
        {
            Types.ShopItem.Builder item = new Types.ShopItem.Builder();
            item.ItemId = (string)row[0];
            item.ItemTitle = (string)row[1];
            item.ItemIcon = (string)row[2];
            item.ItemCount = (int)row[3];
            item.PriceType = "medal";
            item.PriceCount = (int)row[4];
            item.IsConsumables = true;
            items.AddShopItem(item.Build());
        }
        return items.Build();
    }

    Types.RewardInfos RewardInfos()
    {
        Types.RewardInfos.Builder infos = new Types.RewardInfos.Builder();
        foreach (object[] row in PRIZES)
        {
            Types.RewardInfo.Builder info = new Types.RewardInfo.Builder();
            info.Title = (string)row[2];
            info.Contents = string.Format("Rank {0} to {1} this week", row[0], row[1]);
            info.Icon = "UI/All0.medal_01";
            info.RankMin = (int)row[0];
            info.RankMax = (int)row[1];
            info.SetRewards(Rewards(row, 3));
            infos.AddRewardInfo(info.Build());
        }
        infos.StartTime = weekStart;
        infos.EndTime = weekEnd;
        infos.CurrentTime = Now();
        return infos.Build();
    }

    // The login and refresh answer: the player, the three enemies ranked nearest above them (then below), the week's prizes,
    // the shop, and the prize of last week if not collected yet.
    ShooterResponse Full(ShooterResponse.Builder response, User user, int code)
    {
        response.Code = code;
        response.Player = ToMessage(user, null);
        List<User> ranked = users.OrderByDescending(u => u.Score).ToList();
        int place = ranked.IndexOf(user);
        Types.ShooterEnemies.Builder enemies = new Types.ShooterEnemies.Builder();
        foreach (User enemy in ranked.Take(place).Reverse().Concat(ranked.Skip(place + 1)).Take(3))
        {
            enemies.AddEnemies(ToMessage(enemy, user));
        }
        response.Enemies = enemies.Build();
        response.RewardInfos = RewardInfos();
        response.ShopItems = ShopItems();
        if (user.Prize != null)
        {
            response.Rewards = user.Prize;
            response.RewardRank = user.PrizeRank;
        }
        return response.Build();
    }

    /// <summary>ShooterServer [port [weekSeconds]]; the port is else that of SHOOTER_SERVER (host:port), else ShooterClient's.</summary>
    public static void Main(string[] args)
    {
        string server = Environment.GetEnvironmentVariable("SHOOTER_SERVER");
        int port = args.Length > 0 ? int.Parse(args[0]) : server != null ? int.Parse(server.Split(':')[1]) : ShooterClient.SERVER_PORT;
        ShooterServer shooterServer = args.Length > 1 ? Start(port, long.Parse(args[1])) : Start(port);
        Console.Out.WriteLine("ShooterServer: listening on 127.0.0.1:" + shooterServer.Port);
        Thread.Sleep(Timeout.Infinite);
    }
}

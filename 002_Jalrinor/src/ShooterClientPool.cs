using System;
using com.veltevia.gameserver.shooter;
using jalriNor.Net;
using UniRx;
using UnityEngine;

/// <summary>
/// The ShooterClients the PvP screens talk to the game server through. Builds each request with the player's session
/// (made once and kept in the prefs; the server answers with the same session) and hands each answer and network state
/// to the listeners on the main thread.
/// </summary>
public class ShooterClientPool : AbsSocketClientPool
{
    public const int POOL_COUNT = 2;
    public const string PREF_SESSION = "shooter_session";

    private static ShooterClientPool instance;

    public static ShooterClientPool Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ShooterClientPool();
            }
            return instance;
        }
    }

    public event Action<ShooterResponse> onRecv;
    public event Action<NetworkState> onNetWorkStateChange;

    public override int GetPoolCount()
    {
        return POOL_COUNT;
    }

    public override SocketClient NewClient(string key)
    {
        // SHOOTER_SERVER=host:port points the clients at another server, e.g. the stand-in on this machine.
        string[] server = (Environment.GetEnvironmentVariable("SHOOTER_SERVER") ?? ShooterClient.SERVER_ADDRESS + ":" + ShooterClient.SERVER_PORT).Split(':');
        ShooterClient client = new ShooterClient(key, server[0], int.Parse(server[1]));
        client.postDecode += (bytes, obj) =>
        {
            MainThreadDispatcher.Post(() => OnRecvDebug(obj as ShooterResponse));
        };
        return client;
    }

    protected override void OnNetworkStateChange(SocketClient client, NetworkState state)
    {
        MainThreadDispatcher.Post(() =>
        {
            if (null != onNetWorkStateChange)
            {
                onNetWorkStateChange(state);
            }
        });
    }

    public void SendRequest(ShooterRequest request)
    {
        Send(((ShooterClient)clients[0]).Encode(request));
    }

    /// <summary>
    /// Hands a response to the listeners as if the server had sent it.
    /// </summary>
    public void OnRecvDebug(ShooterResponse response)
    {
        if (null != onRecv)
        {
            onRecv(response);
        }
    }

    private string Session
    {
        get
        {
            if (!PlayerPrefs.HasKey(PREF_SESSION))
            {
                PlayerPrefs.SetString(PREF_SESSION, Guid.NewGuid().ToString("N"));
                PlayerPrefs.Save();
            }
            return PlayerPrefs.GetString(PREF_SESSION);
        }
    }

    private ShooterRequest.Builder NewRequest(int code)
    {
        ShooterRequest.Builder builder = new ShooterRequest.Builder();
        builder.Code = code;
        builder.Session = Session;
        return builder;
    }

    /// <summary>
    /// Adds the player under a new name, or (name null) updates the player as known; with the level and weapons enemies see.
    /// </summary>
    public ShooterRequest AddOrUpdateUser(string name)
    {
        ShooterRequest.Builder builder = NewRequest(name != null ? ShooterClient.SHOOTER_ADD_USER : ShooterClient.SHOOTER_UPDATE_USER);
        builder.Name = name ?? GameContext.Instance.player_name;
        builder.Level = GameContext.Instance.player_level;
        builder.Weapon1 = GameContext.Instance.player_weapon1;
        builder.Weapon2 = GameContext.Instance.player_weapon2;
        return builder.Build();
    }

    public ShooterRequest RefreshUser()
    {
        return NewRequest(ShooterClient.SHOOTER_REFRESH_USER).Build();
    }

    /// <summary>
    /// The result (ShooterClient.FIGHT_WIN or FIGHT_LOSE) of a fight against the enemy of that public id.
    /// </summary>
    public ShooterRequest Fight(string publicId, string result)
    {
        ShooterRequest.Builder builder = NewRequest(ShooterClient.SHOOTER_FIGHT);
        builder.EnemyId = publicId;
        builder.Result = result;
        return builder.Build();
    }

    /// <summary>
    /// Buys the shop item of that id with medals.
    /// </summary>
    public ShooterRequest Consume(string itemId)
    {
        ShooterResponse.Types.Consume.Builder consume = new ShooterResponse.Types.Consume.Builder();
        consume.ItemId = itemId;
        ShooterRequest.Builder builder = NewRequest(ShooterClient.SHOOTER_SHOP_CONSUME);
        builder.Consume = consume.Build();
        return builder.Build();
    }

    /// <summary>
    /// Collects the weekly prize.
    /// </summary>
    public ShooterRequest Rewarded()
    {
        return NewRequest(ShooterClient.SHOOTER_REWARDED).Build();
    }
}

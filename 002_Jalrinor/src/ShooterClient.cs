/*
 * Sets up a socket client for the shooter game server. It holds the server endpoint, the protocol
 * version, and request and message codes, and hands a new ShooterProtocol to the base client,
 * which frames and parses traffic through it.
 */
using jalriNor.Net;
using com.veltevia.gameserver.shooter;
using Google.ProtocolBuffers;
using UnityEngine;
using jalriNor.Net.Protobuf;

public class ShooterClient : ProtocolSocketClient
{
    public const string DOWNLOAD_ADDRESS = "http://downloads.example/EliteKiller/V1/";
    public const string SERVER_ADDRESS = "game.example";
    public const int SERVER_PORT = 1990;
    public const int SERVER_VERSION = 1;

    public const int REQUEST_TYPE_SHOOTER = 5;

    public const int SHOOTER_DEFAULT = 1;
    public const int SHOOTER_ERROR = 2;
    public const int SHOOTER_BUSY  = 3;
    /// <summary>
    /// Message codes put a category in the high byte and a sub-code in the low byte. For example, 3
    /// &lt;&lt; 8 | 2 gives 770 for SHOOTER_SHOP_ITEMS.
    /// </summary>
    public const int SHOOTER_ADD_USER = 1 << 8 | 1;
    public const int SHOOTER_UPDATE_USER = 1 << 8 | 2;
    public const int SHOOTER_REFRESH_USER = 1 << 8 | 3;
    public const int SHOOTER_FIGHT = 2 << 8 | 1;
    public const int SHOOTER_SHOP_CONSUME = 3 << 8 | 1;
    public const int SHOOTER_SHOP_ITEMS = 3 << 8 | 2;
	public const int SHOOTER_REWARDED = 4 << 8 | 1;
	public const int SHOOTER_REWARD_INFOS = 4 << 8 | 2;
	public const int SHOOTER_TRICK_MEDAL = 5 << 8 | 1;
	
    public const string FIGHT_WIN = "Win";
    public const string FIGHT_LOSE = "Lose";
    
    /// <summary>
    /// By default the client connects to SERVER_ADDRESS on SERVER_PORT, and timeoutMSec goes to the
    /// base class unchanged.
    /// </summary>
    public ShooterClient(
        string key = "",
		string host = SERVER_ADDRESS,
		int port = SERVER_PORT,
		int timeoutMSec = 30)
		: base(key, host, port, new ShooterProtocol(), timeoutMSec)
    {
        
    }
    
}

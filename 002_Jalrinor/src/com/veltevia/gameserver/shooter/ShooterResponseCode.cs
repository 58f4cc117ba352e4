// The server's answer codes as the PvP adapters name them; the same codes as com.veltevia.gameserver.ResponseCode.
// The .proto is not in the repository: the values are ours, each the code of the operation answered (ShooterClient.SHOOTER_*).
namespace com.veltevia.gameserver.shooter
{
    public static class ShooterResponseCode
    {
        public const int RESPONSE_RESULT_LOGIN = 1 << 8 | 1;
        public const int RESPONSE_RESULT_GET_RANK = 1 << 8 | 3;
        public const int RESPONSE_RESULT_TOP9_MONTH = 1 << 8 | 4;
        public const int RESPONSE_RESULT_BUY_SHOP = 3 << 8 | 1;
        public const int RESPONSE_RESULT_GET_SHOP = 3 << 8 | 2;
        public const int RESPONSE_RESULT_GET_REWARD_INFO = 4 << 8 | 2;
    }
}

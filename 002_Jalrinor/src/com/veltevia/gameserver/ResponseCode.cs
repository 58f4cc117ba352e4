// The server's answer codes as NetState names them (the protocol's ShooterResponse.Code). The .proto is not in the
// repository: the values are ours. A success answers with the code of the operation it answers (ShooterClient.SHOOTER_*).
namespace com.veltevia.gameserver
{
    public static class ResponseCode
    {
        public const int SESSION_INVALID = 1;
        public const int GET_PVP_REWARD_ERROR = 2;
        public const int GET_RANK_ENEMIES = 1 << 8 | 3;
        public const int CONSUME = 3 << 8 | 1;
    }
}

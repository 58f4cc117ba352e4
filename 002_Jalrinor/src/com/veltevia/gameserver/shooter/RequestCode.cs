// The request codes NetState names (the protocol's ShooterRequest.Code, which otherwise carries ShooterClient.SHOOTER_*).
// The .proto is not in the repository: the values are ours, in ShooterClient's scheme (group << 8 | operation).
namespace com.veltevia.gameserver.shooter
{
    public static class RequestCode
    {
        public const int GET_RANK_ENEMIES = 1 << 8 | 3;
        public const int START_LEVEL = 2 << 8 | 2;
        public const int START_ELITE_LEVEL = 2 << 8 | 3;
        public const int START_PVP = 2 << 8 | 4;
        public const int CONSUME = 3 << 8 | 1;
    }
}

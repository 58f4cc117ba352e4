/// <summary>
/// The kinds of mission, as MissionInfo.type holds them.
/// </summary>
public static class MissionType
{
    public const int ARCADE = 1;
    public const int SURVIVAL = 2;
    public const int TIMING = 3;
    public const int BOSS = 4;
    public const int PVP = 5;
    public const int DEFENSE = 6;
    public const int ENDLESS = 7;
}

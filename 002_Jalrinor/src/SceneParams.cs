/*
 * Holds the data passed into the main scene (UI state, messages) and the playing scene (mission,
 * player, enemy).
 */
using Jalrinor.Excel;
using com.veltevia.gameserver.shooter;

public class MainSceneParam : ShooterSceneParam {
    public string uiStateName;
    public object[] messages;
}

public class PlayingSceneParam : ShooterSceneParam {
	public MissionInfo missionInfo;
	public ShooterResponse.Types.ShooterUser playerInfo;
	public ShooterResponse.Types.ShooterUser enemyInfo;
}

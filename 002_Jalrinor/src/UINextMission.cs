using Jalrinor.Cs;
using Jalrinor.Excel;
using Jalrinor.Scenes;

/// <summary>
/// Goes on to the ready screen of the next mission in the main scene; while that one is locked, to the mission list.
/// </summary>
public class UINextMission : AbsShooterNormalTask {

    public override void OnProccess() {
        PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
        MissionInfo nextMissionInfo = ShooterData.Instance.GetNextMissionInfo(param.missionInfo.ID);

        MainSceneParam sceneParam = new MainSceneParam();
        if (nextMissionInfo != null && nextMissionInfo.IsAvailable()) {
            Singleton<GameContext>.Instance.tmp_current_mission = nextMissionInfo.ID;
            PlayingSceneParam nextParam = new PlayingSceneParam();
            nextParam.missionInfo = nextMissionInfo;
            ShooterSceneParam.SetSceneParam("ShooterPlaying", nextParam);
            sceneParam.uiStateName = "STATE_READY";
        }
        else {
            sceneParam.uiStateName = "STATE_LEVEL";
        }
        ShooterSceneParam.SetSceneParam("ShooterMain", sceneParam);
        // no target: the loading scene goes on to its default, the main scene
        SceneManager.Instance.LoadLevelAsync("ShooterLoading", null, SingletonScript<Handler>.Instance);
    }
}

using Jalrinor.Cs;
using Jalrinor.Scenes;

/// <summary>
/// Plays the mission again: back through the mission loading scene to its terrain scene, as UIStartMission loads it.
/// </summary>
public class UIRestartMission : AbsShooterNormalTask {

    public override void OnProccess() {
        PlayingSceneParam param = ShooterSceneParam.GetSceneParam<PlayingSceneParam>("ShooterPlaying");
        goPool.FindComponent<ShooterSceneLoadingMission>("MissionDialog").Reset();
        SceneManager.Instance.LoadLevelAsync("ShooterLoadingMission", param.missionInfo.mission_scene, SingletonScript<Handler>.Instance, new UIStartMission.LoadListener());
    }
}

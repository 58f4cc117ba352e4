using Jalrinor.Cs;
using Jalrinor.Scenes;

/// <summary>
/// Leaves the mission for its ready screen in the main scene.
/// </summary>
public class UIQuitMission : AbsShooterNormalTask {

    public override void OnProccess() {
        MainSceneParam sceneParam = new MainSceneParam();
        sceneParam.uiStateName = "STATE_READY";
        ShooterSceneParam.SetSceneParam("ShooterMain", sceneParam);
        // no target: the loading scene goes on to its default, the main scene
        SceneManager.Instance.LoadLevelAsync("ShooterLoading", null, SingletonScript<Handler>.Instance);
    }
}

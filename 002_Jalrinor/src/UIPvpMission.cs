using System;
using Jalrinor.Cs;
using Jalrinor.Scenes;
using com.veltevia.gameserver.shooter;

/// <summary>
/// Leaves a PvP fight for the PvP screen of the main scene, refreshed from the server (STATE_NET) as its refresh button does.
/// </summary>
public class UIPvpMission : AbsShooterNormalTask {

    public override void OnProccess() {
        Action<ShooterResponse> refreshed = delegate(ShooterResponse response) {
            SingletonScript<ShooterUIManager>.Instance.Next("STATE_PVP");
            MainUIHandler.CheckReward(response);
        };
        MainSceneParam sceneParam = new MainSceneParam();
        sceneParam.uiStateName = "STATE_NET";
        sceneParam.messages = new object[] { ShooterClientPool.Instance.RefreshUser(), refreshed };
        ShooterSceneParam.SetSceneParam("ShooterMain", sceneParam);
        // no target: the loading scene goes on to its default, the main scene
        SceneManager.Instance.LoadLevelAsync("ShooterLoading", null, SingletonScript<Handler>.Instance);
    }
}

/*
 * Animates the camera field of view to a target over a given time in real seconds. Before that it
 * stores the target as the idle FOV and the duration as the current camera action's enter time.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;
using Jalrinor.Tasks;

public class UIFovTask : AbsCoroutineTask {
    public float fov;
    public float time;

    public UIFovTask(float fov, float time) {
        this.fov = fov;
        this.time = time;
    }

    public override IEnumerator OnProccess() {
        SingletonScript<ShooterGameTricker>.Instance.idleFov = fov;
        SingletonScript<CameraAction>.Instance.currentAction.enterTime = time;
        float initFov = SingletonScript<CameraAction>.Instance.currentAction.cameraFov;
        float currentTime = 0.0f;
        // Real time since startup is used, so the change runs at its own pace whatever the game's
        // time scale is.
        float lastTime = Time.realtimeSinceStartup;
        float deltaTime = Time.realtimeSinceStartup - lastTime;
        while (currentTime <= time) {
            deltaTime = Time.realtimeSinceStartup - lastTime;
            lastTime = Time.realtimeSinceStartup;
            currentTime += deltaTime;
            // Lerp clamps its fraction to 1, so a last frame that overshoots still ends exactly on
            // fov.
            SingletonScript<CameraAction>.Instance.currentAction.cameraFov = Mathf.Lerp(initFov, fov, currentTime / time);
            yield return null;
        }
    }
}

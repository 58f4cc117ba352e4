/*
 * Enables or disables the pooled crosshair_point_normal widget according to the flag fixed at
 * construction; running it again sets the same state.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UIShowIdleUITask : AbsShooterNormalTask {
    private bool show = true;

    public UIShowIdleUITask(bool show) {
        this.show = show;
    }

    public override void OnProccess() {
        if (show) {
            goPool.FindComponent<UIWidget>("crosshair_point_normal").enabled = true;
        }
        else {
            goPool.FindComponent<UIWidget>("crosshair_point_normal").enabled = false;
        }
    }
}

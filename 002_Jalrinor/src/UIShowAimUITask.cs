/*
 * Turns the crosshair and crosshair_point widgets on or off together, following the flag fixed at
 * construction.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UIShowAimUITask : AbsShooterNormalTask {
    private bool show = true;

    public UIShowAimUITask(bool show) {
        this.show = show;
    }

    /// <summary>
    /// Each run looks both widgets up in the pool again.
    /// </summary>
    public override void OnProccess() {
        if (show) {
            goPool.FindComponent<UIWidget>("crosshair").enabled = true;
            goPool.FindComponent<UIWidget>("crosshair_point").enabled = true;
        }
        else {
            goPool.FindComponent<UIWidget>("crosshair").enabled = false;
            goPool.FindComponent<UIWidget>("crosshair_point").enabled = false;
        }
    }
}

/*
 * Switches between the sniper reticle and the normal crosshair: showing enables the four reticle
 * widgets and hides crosshair and crosshair_point, and hiding does the reverse.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UIShowSniperUITask : AbsShooterNormalTask {
    private bool show = true;

    public UIShowSniperUITask(bool show) {
        this.show = show;
    }

    public override void OnProccess() {
        if (show) {
            goPool.FindComponent<UIWidget>("reticle_01").enabled = true;
            goPool.FindComponent<UIWidget>("reticle_02").enabled = true;
            goPool.FindComponent<UIWidget>("reticle_03").enabled = true;
            goPool.FindComponent<UIWidget>("reticle_04").enabled = true;
            // The crosshair is always set to the opposite of the reticle, so only one aiming view
            // is visible.
            goPool.FindComponent<UISprite>("crosshair").enabled = false;
            goPool.FindComponent<UISprite>("crosshair_point").enabled = false;
        }
        else {
            goPool.FindComponent<UIWidget>("reticle_01").enabled = false;
            goPool.FindComponent<UIWidget>("reticle_02").enabled = false;
            goPool.FindComponent<UIWidget>("reticle_03").enabled = false;
            goPool.FindComponent<UIWidget>("reticle_04").enabled = false;
            // Hiding the reticle brings back crosshair and crosshair_point but not
            // crosshair_point_normal, which UIShowIdleUITask controls.
            goPool.FindComponent<UISprite>("crosshair").enabled = true;
            goPool.FindComponent<UISprite>("crosshair_point").enabled = true;
        }
    }
}

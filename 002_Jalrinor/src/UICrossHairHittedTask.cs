/*
 * Replays the hit marker by rewinding and enabling the stretch and alpha tweens on the pooled
 * crosshair_hitted object.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UICrossHairHittedTask : AbsShooterNormalTask {

    public UICrossHairHittedTask() {

    }

    public override void OnProccess() {
        TweenStretchRelative ts = goPool.FindComponent<TweenStretchRelative>("crosshair_hitted");
        // Rewinding first lets a new hit restart a tween that is still running.
        ts.ResetToBeginning();
        ts.enabled = true;

        TweenAlpha ta = goPool.FindComponent<TweenAlpha>("crosshair_hitted");
        ta.ResetToBeginning();
        ta.enabled = true;
    }
}

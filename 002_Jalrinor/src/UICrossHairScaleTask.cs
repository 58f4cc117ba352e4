/*
 * Rewinds and enables the stretch tween on the pooled crosshair object, so each run replays it
 * from the start.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UICrossHairScaleTask : AbsShooterNormalTask {

    public UICrossHairScaleTask() {
    }

    public override void OnProccess() {
        TweenStretchRelative ts = goPool.FindComponent<TweenStretchRelative>("crosshair");
        ts.ResetToBeginning();
        ts.enabled = true;
    }
}

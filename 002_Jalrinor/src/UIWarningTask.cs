/*
 * Shows a named warning widget with its color tween for a set number of seconds, then hides both.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UIWarningTask : AbsShooterCoroutineTask {

    public string uiName;
    public float time;

    public UIWarningTask(string uiName, float time) {
        this.uiName = uiName;
        this.time = time;
    }

    public override IEnumerator OnProccess() {
        // Lookup errors are caught and ignored, so a missing widget does not end the coroutine;
        // the wait and the hide step still run.
        try {
            goPool.FindComponent<UIWidget>(uiName).enabled = true;
            goPool.FindComponent<TweenColor>(uiName).enabled = true;
            goPool.FindComponent<UIWidget>(uiName).enabled = true;
            goPool.FindComponent<TweenColor>(uiName).enabled = true;
        }
        catch (Exception) {
        }
        // Waits in scaled game time before the widget is hidden.
        yield return new WaitForSeconds(time);
        try {
            goPool.FindComponent<UIWidget>(uiName).enabled = false;
            goPool.FindComponent<TweenColor>(uiName).enabled = false;
        }
        catch (Exception) {
        }
    }
}

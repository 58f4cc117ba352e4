/*
 * Sets the enabled state of a pooled UIWidget, found by name, to the flag given at construction.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UIShowUIWidgetTask : AbsShooterNormalTask {
    private string name;
    private bool show = true;

    public UIShowUIWidgetTask(string name, bool show) {
        this.name = name;
        this.show = show;
    }

    public override void OnProccess() {
        goPool.FindComponent<UIWidget>(name).enabled = show;
    }
}

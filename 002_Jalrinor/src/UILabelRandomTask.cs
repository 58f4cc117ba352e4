/*
 * Counts a label from one integer to another over a duration in real time, then shows a final
 * string and calls the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;
using Jalrinor.Tasks;

public class UILabelRandomTask : AbsCoroutineTask {
    public float time = 2f;
    public UILabel uiLabel;
    public int from;
    public int to;
    public string finalStr;
    public string format;
    public Action onFinish;

    public UILabelRandomTask(UILabel uiLabel, int from, int to, string finalStr, string format, float time = 2f, Action onFinish = null) {
        this.uiLabel = uiLabel;
        this.from = from;
        this.to = to;
        this.finalStr = finalStr;
        this.format = format;
        this.time = time;
        this.onFinish = onFinish;
    }

    public override IEnumerator OnProccess() {
        if (uiLabel != null) {
            uiLabel.text = from.ToString();
            float initTime = Time.realtimeSinceStartup;
            float currentTime = 0f;
            while (currentTime < time) {
                // format needs a {0} slot for the truncated value. The text is set before time is
                // sampled, so the first frame shows from; for example, 0 to 100 over 2 s shows 50
                // at 1 s.
                uiLabel.text = string.Format(format, (int)Mathf.Lerp((float)from, (float)to, currentTime / time));
                currentTime = Time.realtimeSinceStartup - initTime;
                yield return null;
            }
            uiLabel.text = finalStr;
        }
        // This runs even when there is no label, so the callback still fires.
        if (onFinish != null) {
            onFinish();
        }
    }
}

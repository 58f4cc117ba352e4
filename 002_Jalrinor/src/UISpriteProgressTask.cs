/*
 * Animates a sprite's fill from one value to another over a duration in real time while the fx_xp
 * sound plays, then stops the sound and calls the optional callback.
 */
using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;
using Jalrinor.Tasks;

public class UISpriteProgressTask : AbsCoroutineTask {
    public float time = 2f;
    public UISprite us;
    public float from;
    public float to;
    public Action onFinish;

    public UISpriteProgressTask(UISprite us, float from, float to, float time = 2f, Action onFinish = null) {
        this.us = us;
        this.from = from;
        this.to = to;
        this.time = time;
        this.onFinish = onFinish;
    }

    public override IEnumerator OnProccess() {
        SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_xp", false);
        if (us != null) {
            us.fillAmount = from;
            float initTime = Time.realtimeSinceStartup;
            float currentTime = 0f;
            while (currentTime < time) {
                // The fill is set before time is sampled, so the first frame shows from; the
                // assignment after the loop lands exactly on to.
                us.fillAmount = Mathf.Lerp(from, to, currentTime / time);
                currentTime = Time.realtimeSinceStartup - initTime;
                yield return null;
            }
            us.fillAmount = to;
        }
        // Stopping the sound and calling the callback still happen when the sprite is null.
        SingletonScript<ShooterSoundManager>.Instance.StopEffect("fx_xp");
        if (onFinish != null) {
            onFinish();
        }
    }
}

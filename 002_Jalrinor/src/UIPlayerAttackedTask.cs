/*
 * Shows hit feedback: it replays the blood overlay fade, starts a camera blur on about one hit in
 * five and, when the attacker is known, flashes the arrow for the side the attacker is on.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UIPlayerAttackedTask : AbsShooterNormalTask {

    private AbsItem item;

    public UIPlayerAttackedTask(AbsItem item) {
        this.item = item;
    }

    public override void OnProccess() {
        TweenAlpha ta = goPool.FindComponent<TweenAlpha>("blood");
        ta.ResetToBeginning();
        ta.enabled = true;
        // Random.value lies in [0, 1], so this is true about 20% of the time.
        if (UnityEngine.Random.value > 0.8f) {
            goPool.FindComponent<BlurEffectWrapper>("PlayerCamera").Begin();
        }
        if (item != null) {
            Vector2 sPos = Camera.main.WorldToScreenPoint(item.transform.position);
            string name = "bloodarrow_01";
            // Horizontal checks come first, with a 10 pixel dead zone around the centre: on a
            // screen 1000 wide, an attacker at x = 700 gives 200 > 10 and picks bloodarrow_04.
            // Within 10 pixels on both axes, it stays bloodarrow_01.
            if (sPos.x - Screen.width / 2f > 10f) {
                name = "bloodarrow_04";
            }
            else if (sPos.x - Screen.width / 2f < -10f) {
                name = "bloodarrow_02";
            }
            else if (sPos.y - Screen.height / 2f < -10f) {
                name = "bloodarrow_03";
            }
            else if (sPos.y - Screen.height / 2f > 10f) {
                name = "bloodarrow_01";
            }
            TweenAlpha ta1 = goPool.FindComponent<TweenAlpha>(name);
            ta1.ResetToBeginning();
            ta1.duration = 0.5f;
            ta1.enabled = true;
        }
    }
}

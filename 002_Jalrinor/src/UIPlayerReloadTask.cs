/*
 * Shows or hides the reload indicator. Showing plays the reload sound for the current weapon,
 * enables the ring, background and time label, and hides the idle crosshair point. It then counts
 * the time down each frame while filling the ring. Hiding stops the ring's progress tween and
 * reverses those widget states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UIPlayerReloadTask : AbsShooterCoroutineTask {
    private float time;
    private bool show = true;

    public UIPlayerReloadTask(bool show, float time = 0f) {
        this.show = show;
        // Adds 0.1 s, so a 2 s reload counts down from 2.1.
        this.time = time + 0.1f;
    }

    public override IEnumerator OnProccess() {
        if (show) {
            // The input controller must be an AbsCombatantController, or the cast throws.
            AbsCombatantController acc = (AbsCombatantController)GameManager.Instance.inputController;
            switch (acc.weapon.weaponInfo.type) {
                case (int)WeaponType.Rifle:
                    SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_reload2", false);
                    break;
                default:
                    SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_reload1", false);
                    break;
            }

            // This plays after the switch for every weapon type, so a rifle starts both fx_reload2
            // and fx_reload1.
            SingletonScript<ShooterSoundManager>.Instance.PlayEffect("fx_reload1", false);
            UISprite ring = goPool.FindComponent<UISprite>("war_01_ring_02");
            ring.enabled = true;
            goPool.FindComponent<UISprite>("war_01_bg04").enabled = true;
            goPool.FindComponent<UISprite>("crosshair_point_normal").enabled = false;
            UILabel timeLabel = goPool.FindComponent<UILabel>("war_01_time02");
            timeLabel.enabled = true;
            float totalTime = time;
            // Clamping at zero keeps the label from going negative, and the loop stops on the
            // frame time reaches zero. Example: with 2.1 total and 1.05 left, the fill is (2.1 -
            // 1.05) / 2.1 = 0.5.
            while (time >= 0.003f) {
                time -= SingletonScript<GameManager>.Instance.DeltaTime;
                time = Math.Max(time, 0);
                timeLabel.text = time.ToString("0.0");
                ring.fillAmount = (totalTime - time) / totalTime;
                yield return null;
            }
        }
        else {
            // The hide path switches the ring's TweenProgress off as well as its sprite.
            TweenProgress tp = goPool.FindComponent<TweenProgress>("war_01_ring_02");
            tp.enabled = false;
            goPool.FindComponent<UISprite>("war_01_ring_02").enabled = false;
            goPool.FindComponent<UISprite>("war_01_bg04").enabled = false;
            goPool.FindComponent<UISprite>("crosshair_point_normal").enabled = true;

            UILabel timeLabel = goPool.FindComponent<UILabel>("war_01_time02");
            timeLabel.enabled = false;
            yield return null;
        }
    }
}

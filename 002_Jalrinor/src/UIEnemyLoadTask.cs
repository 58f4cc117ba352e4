/*
 * Shows or hides the load countdown on an enemy tag. When shown, it counts the given time down
 * each frame, updating the label and the fill, and then ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;

public class UIEnemyLoadTask : AbsShooterCoroutineTask {
    private EnemyTag enemyTag;
    private float time;
    private bool show = true;

    public UIEnemyLoadTask(EnemyTag enemyTag, bool show, float time = 0f) {
        this.enemyTag = enemyTag;
        this.show = show;
        this.time = time;
    }

    public override IEnumerator OnProccess() {
        if (show) {
            // The panel is optional, but the background, progress and time widgets must be set.
            if (enemyTag.uiPanel != null) {
                enemyTag.uiPanel.enabled = true;
            }
            enemyTag.loadBg.enabled = true;
            enemyTag.loadProgress.enabled = true;
            enemyTag.loadTime.enabled = true;
            enemyTag.yOffset = 0.15f;
            float totalTime = time;
            // The loop ends on the first frame that time drops below zero. Example: time 3 with
            // 1.5 seconds elapsed gives the label 1.5 and a fill of (3 - 1.5) / 3 = 0.5.
            while (time >= 0f) {
                time -= GameManager.Instance.DeltaTime;
                enemyTag.loadTime.text = time.ToString("0.0");
                enemyTag.loadProgress.fillAmount = (totalTime - time) / totalTime;
                yield return null;
            }
        }
        else {
            if (enemyTag.uiPanel != null) {
                enemyTag.uiPanel.enabled = false;
            }
            enemyTag.loadBg.enabled = false;
            enemyTag.loadProgress.enabled = false;
            enemyTag.loadTime.enabled = false;
            // Hiding also turns the tag's UI off and zeroes enabledTime.
            enemyTag.SetUI(false);
            enemyTag.enabledTime = 0f;
        }
    }
}

/*
 * Ends a tutorial a set number of seconds after the game reaches GameStart, checking the current
 * event once per frame. If GameStart never comes, the tutorial is not ended.
 */
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Cs.Pool;
using Jalrinor.Tasks;

public class WaitStartTask : AbsCoroutineTask {

    public Jalrinor.Tutorials.AbsTutorial tutorial;
    public float time;

    public WaitStartTask(Jalrinor.Tutorials.AbsTutorial tutorial, float time) {
        this.tutorial = tutorial;
        this.time = time;
    }

    public override IEnumerator OnProccess() {
        while (SingletonScript<GameManager>.Instance.currentEvent != GameEvent.GameEventType.GameStart) {
            yield return null;
        }

        // The delay is counted from the frame GameStart is seen, not from when the task was
        // submitted.
        yield return new WaitForSeconds(time);
        tutorial.EndTutorial();
    }
}

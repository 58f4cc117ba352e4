using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;

/// <summary>
/// Hosts coroutines for objects that are not MonoBehaviours, and runs actions after a delay in real seconds (Unity 4 has no
/// WaitForSecondsRealtime): the callers time slow motion with it (bullet time, the tutorials' warnings), as BulletTime's flight,
/// GameOver's guard and the tweens they wait for run on the real clock. An action waits one frame at least, as after WaitForSeconds(0).
/// </summary>
public class Handler : SingletonScript<Handler>
{
    public class Message
    {
    }

    public void HandleDelay(Action<Message> action, float seconds)
    {
        StartCoroutine(HandleDelayC(action, seconds));
    }

    private IEnumerator HandleDelayC(Action<Message> action, float seconds)
    {
        float end = Time.realtimeSinceStartup + seconds;
        do
        {
            yield return null;
        } while (Time.realtimeSinceStartup < end);
        action(new Message());
    }
}

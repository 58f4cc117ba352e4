using System;
using System.Collections;
using UnityEngine;
using Jalrinor.Cs;

/// <summary>
/// Hosts coroutines for objects that are not MonoBehaviours, and runs actions after a delay.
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
        yield return new WaitForSeconds(seconds);
        action(new Message());
    }
}

/*
 * Both Run methods queue work on the thread pool and log any exception it throws. The overload
 * with a result polls a flag once per frame in a coroutine of this script, then hands the result
 * to onFinish.
 */
using System;
using System.Collections;
using System.Threading;
using UnityEngine;
using Jalrinor.Cs;

/// <summary>
/// Runs work on a worker thread; the callback with its result runs afterwards on the main thread, in a coroutine of this script.
/// </summary>
public class ThreadHandler : SingletonScript<ThreadHandler>
{
    public void Run(Action action)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        });
    }

    public void Run<TResult>(Func<TResult> func, Action<TResult> onFinish = null)
    {
        StartCoroutine(RunC(func, onFinish));
    }

    private IEnumerator RunC<TResult>(Func<TResult> func, Action<TResult> onFinish)
    {
        TResult result = default(TResult);
        bool finished = false;
        ThreadPool.QueueUserWorkItem(state =>
        {
            try
            {
                result = func();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                // Set in finally, so the coroutine ends even when func throws; onFinish then gets
                // default(TResult).
                finished = true;
            }
        });

        while (!finished)
        {
            yield return null;
        }

        // Runs on the main thread, because the coroutine resumes there.
        if (onFinish != null)
        {
            onFinish(result);
        }
    }
}

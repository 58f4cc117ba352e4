/*
 * Wraps a GameObject's legacy Animation for combatants. It cross-fades or blends clips by name and
 * records the last cross-faded name in currentAnim. It relays start and end notifications to C#
 * events and hands out one UniRx subject per clip name for observers.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class CombatantAnimation : MonoBehaviour
{
    public Animation selfAnimation;
    public string currentAnim;
    protected Dictionary<string, Subject<AnimationState>> allTimeSubjects
        = new Dictionary<string, Subject<AnimationState>>();
    protected Dictionary<string, Subject<AnimationState>> endSubjects
        = new Dictionary<string, Subject<AnimationState>>();

    public delegate void OnAnimationStart(string name);
    public delegate void OnAnimationEnd(string name);
    public event OnAnimationStart onAnimationStart;
    public event OnAnimationEnd onAnimationEnd;

    /// <summary>
    /// Returns the same subject for a name on every call, creating and caching it on the first
    /// request; GetEndObservable does the same with a separate cache.
    /// </summary>
    public virtual IObservable<AnimationState> GetObservable(string animationName)
    {
        Subject<AnimationState> subject = new Subject<AnimationState>();
        if (!allTimeSubjects.TryGetValue(animationName, out subject))
        {
            subject = new Subject<AnimationState>();
            allTimeSubjects.Add(animationName, subject);
        }

        return subject;
    }

    public virtual IObservable<AnimationState> GetEndObservable(string animationName)
    {
        Subject<AnimationState> subject = new Subject<AnimationState>();
        if (!endSubjects.TryGetValue(animationName, out subject))
        {
            subject = new Subject<AnimationState>();
            endSubjects.Add(animationName, subject);
        }


        return subject;
    }

    public virtual void Awake()
    {
        // Caches the object's Animation component; every other method reads selfAnimation, so it
        // is null until Awake has run.
        selfAnimation = animation;
    }

    public virtual void AnimationStart(string name)
    {
        if (onAnimationStart != null)
        {
            onAnimationStart(name);
        }
    }

    public virtual void AnimationEnd(string name)
    {
        if (onAnimationEnd != null)
        {
            onAnimationEnd(name);
        }
    }

    public AnimationState GetAnim(string name)
    {
        return selfAnimation[name];
    }

    public virtual void CrossFade(string name)
    {
        // Fade length depends on clip length: a 1 s clip fades over 0.3 s, a 0.25 s clip over 0.1
        // s.
        if (selfAnimation[name].length > 0.3f)
        {
            selfAnimation.CrossFade(name, 0.3f);
        }
        else
        {
            selfAnimation.CrossFade(name, 0.1f);
        }

        currentAnim = name;
    }

    public virtual void CrossFade(string name, float fadeLength)
    {
        selfAnimation.CrossFade(name, fadeLength);
        currentAnim = name;
    }

    /// <summary>
    /// Unlike CrossFade, leaves currentAnim unchanged.
    /// </summary>
    public virtual void Blend(string name)
    {
        selfAnimation.Blend(name);
    }
}

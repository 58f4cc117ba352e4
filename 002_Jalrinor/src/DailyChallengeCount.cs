/*
 * Shows a badge with the number of daily challenges that can be claimed, and hides it at zero. It
 * recounts at Start and on every DailyChallengeInfo event, registering in Start and unregistering
 * in OnDestroy. Check is public so that DailyChallengeAdapter can refresh it after a claim.
 */
using UnityEngine;
using Jalrinor.Cs;
using Jalrinor.Events;
using Jalrinor.Excel;

public class DailyChallengeCount : MonoBehaviour
{
    public UISprite us;

    public UILabel text;
    // Use this for initialization
    void Start()
    {
        Check();
        EventManager.Instance.Register<DailyChallengeInfo>(OnDailyChallenge);
    }

    void OnDestroy()
    {
        EventManager.Instance.Unregister<DailyChallengeInfo>(OnDailyChallenge);
    }

    void OnDailyChallenge(DailyChallengeInfo achievementInfo)
    {
        Check();
    }

    public void Check()
    {
        int count = Singleton<DailyChallengeManager>.Instance.AvailableCount();
        if (count > 0)
        {
            us.enabled = true;
            text.enabled = true;
            text.text = count.ToString();
        }
        else
        {
            us.enabled = false;
            text.enabled = false;
        }
    }
}

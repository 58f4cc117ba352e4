// Stand-in for the native platform plug-in's C# side (ads, billing, rating, notifications, server time): shows nothing, bills nothing.
using System;
using System.Collections;
using Jalrinor.Cs;

public static class Platform
{
    // Where a feature view (banner) sits; the native side places it, here nothing is shown.
    public const int LAND_BOTTOM = 0;

    public static void ShowAds() { }

    public static void ShowFeatureviewRect(int position) { }

    public static void HideFeatureview() { }

    public static void ShowExitAds() { }

    public static void HideExitAds() { }

    // No full-screen ad is ever loaded.
    public static bool IsFullScreenSmallIsReady() { return false; }

    public static void MoreGames() { }

    public static void Rate(string packageName) { }

    // Answers unpaid: the native store would call UnityHandler.PurchaseSuccess("id") on a paid purchase; this one never does.
    // The log line stands for the store's dialog, so that a run shows which pack was asked.
    public static void Purchase(int id) { UnityEngine.Debug.Log("Platform.Purchase(" + id + "): unpaid"); }

    public static void ClearNotification() { }

    // The machine has its loopback.
    public static bool IsNetworkOk() { return true; }

    // The native side asks its server and answers on a later frame through UnityHandler.GetServerTime,
    // in whole seconds since 1970-01-01 UTC (ShooterDailyBonus.FromServer adds them to BgTimer's sFromTime); here from the machine's clock.
    public static void GetTime()
    {
        UnityHandler handler = SingletonScript<UnityHandler>.Instance;
        handler.StartCoroutine(AnswerTime(handler));
    }

    private static IEnumerator AnswerTime(UnityHandler handler)
    {
        yield return null;
        handler.GetServerTime(((long)(DateTime.UtcNow - BgTimer.BgTimerItem.sFromTime).TotalSeconds).ToString());
    }
}

/*
 * Ties a UITweener's enabled flag to the setting_shop value in GameContext. It reads the value
 * once in Awake and then follows changes through a key-value listener, which is removed in
 * OnDestroy.
 */
using System;
using UnityEngine;
using Jalrinor.Cs;

public class ShopAlpha : MonoBehaviour
{
    public UITweener ut;

    void Awake()
    {
        bool on = Singleton<GameContext>.Instance.setting_shop;
        ut.enabled = on;
        Singleton<GameContext>.Instance.RegisterKvListener<bool>(
            "setting_shop",
            OnChange);
    }

    void OnDestroy()
    {
        Singleton<GameContext>.Instance.UnregisterKvListener<bool>(
            "setting_shop",
            OnChange);
    }

    /// <summary>
    /// On each change, the tween is rewound and enabled or disabled to match the new value, and the
    /// label alpha is set back to 1. Any exception is logged instead of thrown.
    /// </summary>
    private void OnChange(string key, bool oldValue, bool newValue, object[] messages)
    {
        try
        {
            ut.ResetToBeginning();
            ut.enabled = newValue;
            ut.GetComponent<UILabel>().alpha = 1;
        }
        catch (Exception e)
        {
            Dev.Log.E(e);
        }
    }
}

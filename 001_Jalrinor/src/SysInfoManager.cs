/*
 * Classifies the device as Low or High once, on the first read of GetSysLevel, and caches the
 * result in static fields.
 */
using System;
using UnityEngine;

public class SysInfoManager  {
    public enum SysLevel {
        Low,
        High,
    }

    private static bool sInited;
    private static SysLevel sSysLevel;

    public static SysLevel GetSysLevel {
        get {
            if (!sInited) {
                sInited = true;
                Init();
            }
            return sSysLevel;
        }
    }

    public static bool IsSysLevelHigh {
        get {
            return SysLevel.High == GetSysLevel;
        }
    }

    private static string sLowDeviceModels = "samsung GT-S5360,Sony ST26i";

    private static String sLowGraphicsDeviceName = string.Empty;

    private static String sLowProcessorType = "ARMv6-compatible processor";

    private static void Init() {
        sSysLevel = SysLevel.High;

        // Screen size matters only when IsHigherThan23 returns false: a width of at most 854 or a
        // height of at most 480, such as 800 by 480, gives Low.
        if (!AndroidManager.Instance.IsHigherThan23()) {
            if (Screen.width <= 854 || Screen.height <= 480) {
                sSysLevel = SysLevel.Low;
            }
        }
    }
}

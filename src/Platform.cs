using UnityEngine;
using System;

public static class Platform {

    public static bool IsEditor()
    {
#if UNITY_EDITOR
        return true;
#else
        return false;
#endif
    }

    public static bool IsWebPlayerIE()
    {
        if (!Application.isWebPlayer) return false;

        return Utils.GetParameter(Application.absoluteURL,"p", String.Empty) == "ie";
    }

    public static bool IsWebPlayerChrome()
    {
        if (!Application.isWebPlayer) return false;

        return Utils.GetParameter(Application.absoluteURL,"p", String.Empty) == "ch";
    }

    public static bool IsAndroid()
    {
#if UNITY_ANDROID
        return true;
#else
        return false;
#endif
    }

    public static string GetPlatformPrefix()
    {
        return "WEB";
    }

    public static string GetServerPostfix()
    {
        return "WEB_SERVER";
    }

    public static string GetOperatingSystem()
    {
        return SystemInfo.operatingSystem;
    }
}

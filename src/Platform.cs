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

        return Utils.GetQueryParameter(Application.absoluteURL,"p", String.Empty) == "ie";
    }

    public static bool IsWebPlayerChrome()
    {
        if (!Application.isWebPlayer) return false;

        return Utils.GetQueryParameter(Application.absoluteURL,"p", String.Empty) == "ch";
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

    /// <summary>
    /// Amazon builds are Android builds made with the UNITY_AMAZON symbol.
    /// </summary>
    public static bool IsAmazon()
    {
#if UNITY_AMAZON
        return IsAndroid();
#else
        return false;
#endif
    }

    public static bool IsMobile()
    {
        return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool IsStandalone()
    {
        return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.LinuxPlayer;
    }

    public static bool IsWeb()
    {
        return Application.isWebPlayer || Application.platform == RuntimePlatform.WebGLPlayer;
    }

    /// <summary>
    /// A web build running on the Kongregate portal.
    /// </summary>
    public static bool IsKongregate()
    {
        return IsWeb() && Application.absoluteURL.Contains("kongregate");
    }

    /// <summary>
    /// Web builds off Kongregate run in the Facebook canvas.
    /// </summary>
    public static bool IsFacebookEnabled()
    {
        return IsWeb() && !IsKongregate();
    }

    /// <summary>
    /// Desktop builds are the ones shipped on Steam.
    /// </summary>
    public static bool IsSteamApp()
    {
        return IsStandalone();
    }

    /// <summary>
    /// The Steam age-check variant is a Steam build made with the STEAM_AGE_CHECK symbol; it logs
    /// in through Steam.
    /// </summary>
    public static bool IsSteamAgeCheck()
    {
#if STEAM_AGE_CHECK
        return IsSteamApp();
#else
        return false;
#endif
    }

    public static string GetName()
    {
        return Application.platform.ToString();
    }

    /// <summary>
    /// The folder of this platform's build on the server: the platform name in lower case.
    /// </summary>
    public static string CurrentApplicationFolderPath()
    {
        return GetName().ToLower();
    }
}

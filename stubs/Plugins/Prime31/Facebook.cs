// Stand-in for the Prime31 Facebook plugin (Facebook, FacebookAndroid, FacebookManager): there is no Facebook here, so nobody is signed in.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
    public enum HTTPVerb { GET }

    /// <summary>An error reported by a Prime31 plugin.</summary>
    public class P31Error
    {
        public string message;

        public P31Error(string message) { this.message = message; }

        public override string ToString() { return message; }
    }

    /// <summary>Graph API access; without a Facebook session every request completes with an error.</summary>
    public class Facebook
    {
        public static readonly Facebook instance = new Facebook();

        public void graphRequest(string path, HTTPVerb verb, Dictionary<string, object> parameters, Action<string, object> completionHandler)
        {
            if (completionHandler != null)
                completionHandler("Facebook is not available: graph request " + verb + " " + path + " was not sent", null);
        }
    }
}

public enum FacebookSessionLoginBehavior { SSO_ONLY }

/// <summary>The Facebook session. A test may set accessToken to play a signed-in user; logout clears it.</summary>
public static class FacebookAndroid
{
    public const string DIALOG_PARAM_TITLE = "title";
    public const string DIALOG_PARAM_TYPE = "type";
    public const string DIALOG_PARAM_MESSAGE = "message";
    public const string DIALOG_PARAM_TO = "to";
    public const string DIALOG_TYPE_APPREQUESTS = "apprequests";

    public static string accessToken = string.Empty;

    static FacebookSessionLoginBehavior loginBehavior;

    public static string getAccessToken() { return accessToken ?? string.Empty; }

    public static bool isSessionValid() { return !string.IsNullOrEmpty(accessToken); }

    public static void logout() { accessToken = string.Empty; }

    public static void setSessionLoginBehavior(FacebookSessionLoginBehavior behavior) { loginBehavior = behavior; }

    public static void loginWithReadPermissions(string[] permissions)
    {
        FacebookManager.RaiseLoginFailed(new Prime31.P31Error("Facebook login (" + loginBehavior + ", " + string.Join(",", permissions) + ") is not available"));
    }

    public static void showDialog(string dialogType, Dictionary<string, string> parameters)
    {
        FacebookManager.RaiseDialogFailed(new Prime31.P31Error("Facebook dialog " + dialogType + " is not available"));
    }
}

/// <summary>The object the plugin reports through; its events are static, as the callers subscribe to them.</summary>
public class FacebookManager : MonoBehaviour
{
    public static event Action sessionOpenedEvent;
    public static event Action<Prime31.P31Error> loginFailedEvent;
    public static event Action<string> dialogCompletedWithUrlEvent;
    public static event Action<Prime31.P31Error> dialogFailedEvent;

    internal static void RaiseLoginFailed(Prime31.P31Error error)
    {
        if (loginFailedEvent != null) loginFailedEvent(error);
    }

    internal static void RaiseDialogFailed(Prime31.P31Error error)
    {
        if (dialogFailedEvent != null) dialogFailedEvent(error);
    }
}

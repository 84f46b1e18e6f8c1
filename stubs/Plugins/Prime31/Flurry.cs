// Stand-in for the Prime31 Flurry analytics plugin (FlurryAndroid): accepts the calls and sends nothing.
using System.Collections.Generic;

public static class FlurryAndroid
{
    public static void setUserID(string userId) { }

    public static void onStartSession(string apiKey, bool initializeInMainThread, bool enableTestAds) { }

    public static void logEvent(string eventName, Dictionary<string, string> parameters) { }

    public static void onError(string errorId, string message, string errorClass) { }
}

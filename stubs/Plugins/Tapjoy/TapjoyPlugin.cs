// Stand-in for the Tapjoy ads plugin (TapjoyPlugin): accepts the calls, shows no ad and grants nothing, so its events never fire.
using System;
using System.Collections.Generic;

public enum TapjoyViewType { FULLSCREEN }

public static class TapjoyPlugin
{
    public static event Action<TapjoyViewType> viewClosed;
    public static event Action connectCallSucceeded;
    public static event Action videoAdCompleted;
    public static event Action videoAdFailed;
    public static event Action getFullScreenAdFailed;
    public static event Action getFullScreenAdSucceeded;

    public static void RequestTapjoyConnect(string appId, string secretKey, Dictionary<string, object> flags) { }

    public static void SetUserID(string userId) { }

    public static void EnableDisplayAdAutoRefresh(bool enable) { }

    public static void HideDisplayAd() { }

    public static void ShowFullScreenAd() { }

    public static void GetFullScreenAdWithCurrencyID(string currencyId) { }

    public static void ShowOffersWithCurrencyID(string currencyId, bool enableCurrencySelector) { }

    public static void ActionComplete(string actionId) { }
}

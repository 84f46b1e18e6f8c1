// Stand-in for the Chartboost ads SDK: accepts the calls and shows nothing.
public static class Chartboost
{
    public static void showInterstitial(string location) { }
}

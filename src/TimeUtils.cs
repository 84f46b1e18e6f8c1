/*
 * Gives the current Unix time in whole seconds and appends it as a query to URLs that have none.
 */
using System;

public static class TimeUtils
{
    public static int GetTimeStampInSeconds()
    {
        return (int)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds;
    }
 
    public static string TimestampCacheBuster(this string url)
    {
        // A URL that already has a query string comes back unchanged.
        if (!url.Contains("?"))
        {
            int tstamp = GetTimeStampInSeconds();
            return url + "?" + tstamp;
        }
        else
            return url;
    }
}

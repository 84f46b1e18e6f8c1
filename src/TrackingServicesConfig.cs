/// <summary>
/// Holds read-only static identifiers for the analytics and Facebook services: one analytics
/// property ID per store platform, plus an analytics tracking ID.
/// </summary>
public static class TrackingServicesConfig
{
    public static readonly string GOOGLE_PROPERTY_ID_APPLE = "YOUR_GOOGLE_PROPERTY_ID_APPLE";
    public static readonly string GOOGLE_PROPERTY_ID_GOOGLE = "YOUR_GOOGLE_PROPERTY_ID_GOOGLE";
    public static readonly string GOOGLE_PROPERTY_ID_AMAZON = "YOUR_GOOGLE_PROPERTY_ID_AMAZON";
    public static readonly string FACEBOOK_APIKEY_ID = "YOUR_FACEBOOK_APP_ID";
    public static readonly string GOOGLE_ANALYTICS_TRACKING_ID = "YOUR_GOOGLE_ANALYTICS_TRACKING_ID";
}

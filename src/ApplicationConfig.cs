/// <summary>
/// Holds the store key string and the target market as static settings.
/// </summary>
public static class ApplicationConfig
{
	public static string StoreKey = "6279cf2a8ae3094ef46f811c";
	
	public static Market Store = Market.GooglePlay;
}

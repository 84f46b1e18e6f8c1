using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// What every product config read from the shop's XML shares: the sku the catalogue sells it
/// under, its name key, icon, whether it is consumable and the currency it costs. The static
/// tables are filled by the config loaders, keyed by the sku with the shop's suffix.
/// </summary>
public class BaseProductConfig
{
	[XmlElement("Name")]
	public string name;

	[XmlElement("SKU")]
	public string sku;

	[XmlElement("Icon")]
	public string icon;

	/// <summary>1 when the product is used up by use.</summary>
	[XmlElement("Consumable")]
	public int consumable;

	[XmlElement("CostCurrency")]
	public string CostCurrency;

	/// <summary>Name key of each product, by sku.</summary>
	public static Dictionary<string, string> nameIDs = new Dictionary<string, string>();

	/// <summary>Store price of each currency pack, by sku.</summary>
	public static Dictionary<string, double> prices = new Dictionary<string, double>();

	/// <summary>Cost currency of each wheel product, by sku.</summary>
	public static Dictionary<string, string> _all = new Dictionary<string, string>();

	/// <summary>Distance to the enemy a spyglass needs, by sku.</summary>
	public static Dictionary<string, int> distancesToEnemies = new Dictionary<string, int>();

	/// <summary>
	/// The name key registered for the sku, or null when no config registered one.
	/// </summary>
	public static string GetConfigByName(string sku)
	{
		string nameKey;
		if (sku != null && nameIDs.TryGetValue(sku, out nameKey))
		{
			return nameKey;
		}
		return null;
	}
}

using System.Xml.Serialization;

/// <summary>
/// One extra card of the "extracardsconfig" XML: the card it gives (UID), the sku it is sold
/// under, its name key, icon ("atlas:sprite"), mini card picture and prefab.
/// </summary>
public class ExtraCardConfig
{
	[XmlElement("UID")]
	public int UID;

	[XmlElement("SKU")]
	public string SKU;

	[XmlElement("Name")]
	public string Name;

	[XmlElement("Icon")]
	public string iconName;

	[XmlElement("MiniCard")]
	public string textureMiniCardPath346x270;

	/// <summary>Resources path of the card's full picture.</summary>
	[XmlElement("Texture")]
	public string c1b386b2e80bffa8b1a6d812b70fb9aa6;

	[XmlElement("Prefab")]
	public string PrefabPath;

	public bool ContainsCard(int uid)
	{
		return UID == uid;
	}
}

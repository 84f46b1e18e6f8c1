/*
 * Lazily loads the spyglass product config from the Spyglasses XML resource under
 * Constants.ConfigsPath, with root element ConfigRoot, on the first Instance read, and caches it
 * for later reads.
 */
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class SpyglassConfig : BaseProductConfig
{
	/// <summary>How near the enemy a unit must be for the spyglass to show it.</summary>
	[XmlElement("DistanceToEnemyRequired")]
	public int distanceToEnenmyRequired;

	private static SpyglassConfig thisObject;

	public static SpyglassConfig Instance
	{
		get
		{
			if (thisObject == null)
			{
				thisObject = new SpyglassConfig();
				TextAsset textAsset = ResourcesHelper.Load(Constants.ConfigsPath + "Spyglasses", typeof(TextAsset)) as TextAsset;
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(SpyglassConfig), new XmlRootAttribute("ConfigRoot"));
				using (TextReader textReader = new StringReader(textAsset.text))
				{
					thisObject = xmlSerializer.Deserialize(textReader) as SpyglassConfig;
				}
				// The suffix is added after deserializing, and distancesToEnemies is keyed by that
				// suffixed sku.
				thisObject.sku += ShopController.skuSuffix;
				BaseProductConfig.distancesToEnemies[thisObject.sku] = thisObject.distanceToEnenmyRequired;
			}
			return thisObject;
		}
	}
}

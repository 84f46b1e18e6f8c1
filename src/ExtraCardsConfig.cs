/*
 * Loads the extra-card catalogue once from the extracardsconfig text resource by XML
 * deserialization and answers lookups over its list. On the first read of Instance, each entry's
 * SKU gets ShopController.skuSuffix appended and its name is registered in
 * BaseProductConfig.nameIDs, so SKU lookups expect the suffixed form. Every lookup scans the list
 * in order and returns the first match, or null when nothing matches.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Audio;

public class ExtraCardsConfig
{
    private static ExtraCardsConfig instance;
    public static ExtraCardsConfig Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ExtraCardsConfig();

                TextAsset textAsset = ResourcesHelper.Load("extracardsconfig", typeof (TextAsset)) as TextAsset;
                XmlSerializer serializer = new XmlSerializer(typeof (ExtraCardsConfig), new XmlRootAttribute("ExtraCards"));
                using (TextReader sreader = new StringReader(textAsset.text))
                {
                    instance = serializer.Deserialize(sreader) as ExtraCardsConfig;
                }

                instance.extras.ForEach(extra =>
                {
                    // The catalogue sells every product under its sku with the shop's suffix.
                    extra.SKU = extra.SKU + ShopController.skuSuffix;
                    // Registers each card's display name under its SKU in the shared name table; a
                    // repeated SKU overwrites the earlier name.
                    BaseProductConfig.nameIDs[extra.SKU] = extra.Name;
                });
            }

            return instance;
        }
    }

    /// <summary>
    /// The list is read from ExtraCard elements inside an ExtraCards element, which itself sits
    /// under the ExtraCards root given to the serializer.
    /// </summary>
    [XmlArray("ExtraCards"), XmlArrayItem("ExtraCard")]
    public List<ExtraCardConfig> extras = new List<ExtraCardConfig>();

    /// <summary>
    /// The ids of the cards the missions' rewards unlocked in this run.
    /// </summary>
    [XmlIgnore]
    public List<int> recentlyUnlockedCards = new List<int>();

    public int GetExtrasCount()
    {
        return extras.Count;
    }

    public List<ExtraCardConfig> GetAllExtras()
    {
        return extras;
    }

    public Card GetCardByUID(int uid)
    {
        // The prefab is loaded again on every call and its Card component is returned; an unknown
        // UID returns null.
        ExtraCardConfig result = extras.Find(x => x.UID == uid);
        if (result != null)
        {
            var card = ResourcesHelper.Load(result.PrefabPath, typeof(GameObject)) as GameObject;
            return card.GetComponent<Card>();
        }
        return null;
    }
    
	public string GetSKUByUID(int uid)
    {
        ExtraCardConfig result = extras.Find(x => x.UID == uid);
        if (result != null)
        {
			return result.SKU;
        }
        return null;
    }
	
	/// <summary>
	/// Matches the given name against PrefabPath, not against Name.
	/// </summary>
	public ExtraCardConfig GetExtraConfigBy(string name)
	{
		for (int i = 0; i < extras.Count; i++)
		{
			if (extras[i].PrefabPath == name)
			{
				return extras[i];
			}
		}
		return null;
	}
	
	/// <summary>
	/// Compares with the suffixed SKU set in Instance, so an SKU without the suffix finds nothing.
	/// </summary>
	public ExtraCardConfig GetConfigBySKU(string sku)
	{
		for (int i = 0; i < extras.Count; i++)
		{
			if (extras[i].SKU == sku)
			{
				return extras[i];
			}
		}
		return null;
	}
}

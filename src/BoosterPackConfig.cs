using UnityEngine;
using System.Xml.Serialization;
using System;

/// <summary>
/// Pack with a SKU per store and its market groups and bundle UID.
/// </summary>
public class BoosterPackConfig : BaseProductConfig
{
	public string skuIndonesia;
	
	public string skuGooglePlay;
	
	public string skuAppStore;
	
	public String[] marketGroups;
	
	public int bundleUID;

	public string description;

	public string booserTypeName;

	/// <summary>Name of the pack's picture in its bundle.</summary>
	public string bundleURL;

	/// <summary>Skus of the extra cards the pack holds.</summary>
	[XmlArray("Cards"), XmlArrayItem("Card")]
	public string[] cardsUIDs = new string[0];

	/// <summary>Products the bought pack gives, set from the purchase answer.</summary>
	[XmlIgnore]
	public Product[] activations;
}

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
}

/*
 * Holds the shared list of booster packs, built from store products and looked up by SKU. The
 * lazily created Instance is the one copy that every caller shares.
 */
using System.Collections.Generic;

public class BoosterPacksConfig
{
	private static BoosterPacksConfig instance;
	public List<BoosterPackConfig> packs = new List<BoosterPackConfig>();
	
	public static BoosterPacksConfig Instance
	{
		get
		{
			if (instance == null) instance = new BoosterPacksConfig();
			return instance;
		}
	}
	
	public void LoadFromProducts(Product[] products)
	{
		// Clearing first makes each load replace the list, so a second call does not duplicate
		// packs.
		packs.Clear();
		foreach(Product product in products)
		{
			BoosterPackConfig booster = new BoosterPackConfig();
			booster.sku = product.sku;
			booster.name = product.name;
			booster.description = product.description;
			booster.booserTypeName = product.category;
			booster.bundleURL = product.asset;
			booster.bundleUID = product.bundleUID;
			
			packs.Add(booster);
		}
	}
	
	public int GetPackCount()
	{
		return packs.Count;
	}
	
	public List<BoosterPackConfig> GetPacks()
	{
		return packs;
	}
	
	/// <summary>
	/// Linear search by SKU: the first match wins, and null means no pack has that SKU.
	/// </summary>
	public BoosterPackConfig FindPack(string boosterPackOfflineUID)
	{
		for (int i = 0; i < packs.Count; i++)
		{
			if(packs[i].sku == boosterPackOfflineUID)
			{
				return packs[i];
			}
		}
		return null;
	}
}

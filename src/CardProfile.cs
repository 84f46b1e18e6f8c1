/*
 * Owned-card counts for one SKU, parsed from JSON. card_id fills sku, available fills Available,
 * in_use fills Counter, and card_category fills the category string that CardPrefab compares.
 * Missing keys leave fields unchanged.
 */
using System.Collections;
using UnityEngine;

public class CardProfile : JsonInterface
{
    public string sku;
    public int Available;
    public int Counter;
    public string ProductCategory;

	public override void FromJson(System.Collections.Hashtable h)
	{
        if (h.Contains("card_id"))
        {
            sku = (string)h["card_id"];
        }
        if (h.Contains("available"))
        {
            Available = (int)h["available"];
        }
        if (h.Contains("in_use"))
        {
            Counter = (int)h["in_use"];
        }
        if (h.Contains("card_category"))
        {
            ProductCategory = (string)h["card_category"];
        }        
    }

	/// <summary>
	/// All four keys are always written, even when a value is null or 0.
	/// </summary>
	public override void ToJsonObject(System.Collections.Hashtable h)
	{
		h["card_id"] = sku;
        h["available"] = Available;
        h["in_use"] = Counter;
        h["card_category"] = ProductCategory;
	}
}

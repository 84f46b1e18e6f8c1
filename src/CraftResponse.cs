using System;
using System.Collections;

/// <summary>
/// Response of a card craft request.
/// </summary>
public class CraftResponse : CommonResponse
{
	/// <summary>
	/// Id карты которую создали в результате крафта.
	/// </summary>
	public string sku;
	public CardProfile[] shopCards;

	public override void FromJson(Hashtable data)
	{
		base.FromJson(data);

		if (data.Contains("id_card"))
		{
			// sku keeps its earlier value when the key is missing.
			sku = (string)data["id_card"];
		}

		if (data.Contains("shop_cards"))
		{
			// shopCards stays null when the response has no "shop_cards" entry.
			shopCards = MiniJsonExtensions.toArray<CardProfile> ((ArrayList)data["shop_cards"]);
		}
	}
}

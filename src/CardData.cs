/*
 * Holds one card definition loaded from JSON; Card.LoadCardData copies its fields onto a card.
 * FromJson sets a field only when its key is present, so absent keys keep the initializer values.
 * ToJsonObject writes only fields that differ from DEFAULT, a fresh instance holding those same
 * initializers, which keeps the output small.
 */
using System.Collections;
using UnityEngine;

public class CardData : JsonInterface
{
	public static CardData DEFAULT = new CardData();

	public int UID;
	public int UnitUID;
	public UnitInfo InfoOverride = new UnitInfo();
	public bool IsUnit = false;
	public bool IsExtra = false;
	public bool IsVisibleForOpponent = true;
	public Card.LossPrevention PreventLoss = Card.LossPrevention.NEVER;
	public string _InvisibleCardUsingMessage = string.Empty;
	public Ability Ability;

	public override void FromJson(System.Collections.Hashtable h)
	{
		if (h.Contains("is_unit"))
		{
			IsUnit = (bool) h["is_unit"];
		}
		if (h.Contains("keep_on_death"))
		{
			// The keep_on_death key is what fills IsExtra.
			IsExtra = (bool) h["keep_on_death"];
		}
		if (h.Contains("prevent_loss"))
		{
			// The JSON value is the enum index: 0 NEVER, 1 IN_HAND, 2 ALWAYS.
			PreventLoss = (Card.LossPrevention) ((int) h["prevent_loss"]);
		}
		if (h.Contains("ability"))
		{
			Ability = MiniJsonExtensions.toObject<Ability>((System.Collections.Hashtable) h["ability"]);
		}
		if (h.Contains("UID"))
		{
			UID = (int) h["UID"];
		}
		if (h.Contains("unit_uid"))
		{
			UnitUID = (int) h["unit_uid"];
		}
		if (h.Contains("is_visible_for_opponent"))
		{
			IsVisibleForOpponent = (bool) h["is_visible_for_opponent"];
		}
		if (h.Contains("_invisible_card_using_message"))
		{
			_InvisibleCardUsingMessage = (string) h["_invisible_card_using_message"];
		}
		// Without info_override, the unit info comes from the base unit cache by UnitUID. That is
		// why unit_uid is read before this point; if neither key is present, UnitUID stays 0.
		if (h.Contains("info_override"))
		{
			InfoOverride = MiniJsonExtensions.toObject<UnitInfo>((System.Collections.Hashtable) h["info_override"]);
		}
		else
		{
			InfoOverride = BaseUnitCacheManager.Instance.getUnit(UnitUID);
		}
	}
	
	public override void ToJsonObject(System.Collections.Hashtable h)
	{
		if (IsUnit != DEFAULT.IsUnit)
		{
			h["is_unit"] = IsUnit;
		}
		if (IsExtra != DEFAULT.IsExtra)
		{
			h["keep_on_death"] = IsExtra;
		}
		if (PreventLoss != DEFAULT.PreventLoss)
		{
			h["prevent_loss"] = PreventLoss;
		}
		if (Ability != DEFAULT.Ability)
		{
			h["ability"] = Ability;
		}
		if (UID != DEFAULT.UID)
		{
			h["UID"] = UID;
		}
		if (UnitUID != DEFAULT.UnitUID)
		{
			h["unit_uid"] = UnitUID;
		}
		if (IsVisibleForOpponent != DEFAULT.IsVisibleForOpponent)
		{
			h["is_visible_for_opponent"] = IsVisibleForOpponent;
		}
		if (_InvisibleCardUsingMessage != DEFAULT._InvisibleCardUsingMessage)
		{
			h["_invisible_card_using_message"] = _InvisibleCardUsingMessage;
		}
		if (InfoOverride != DEFAULT.InfoOverride)
		{
			h["info_override"] = InfoOverride;
		}
	}
}

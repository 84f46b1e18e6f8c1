/*
 * Action that, when a HUD instance exists, hides the revealed card for cardUID; the id is stored
 * under key "C".
 */
using System;
using System.Collections;

public class HideCardPointer : UnitEventAction
{
	public int cardUID;

	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.SM_HideRevealCard(cardUID);
		}
	}

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		if (json.Contains((object)"C"))
		{
			cardUID = (int)json[(object)"C"];
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		base.ToJsonObject(json);
		// Always written, even when zero, though FromJson reads the key only if it is present.
		json[(object)"C"] = cardUID;
	}
}

/*
 * Action that turns off the HUD health pointer for Team when a HUD exists; Team uses the key
 * "TEM".
 */
using System;
using System.Collections;

public class HideHelthPointer : UnitEventAction
{
	public Team Team = Team.NONE;

	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.SM_UnActiveHelthPointer(Team);
		}
	}

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		if (json.Contains((object)"TEM"))
		{
			// Cast from int to Team; when the key is absent, a new instance keeps Team.NONE.
			Team = (Team)(int)json[(object)"TEM"];
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		base.ToJsonObject(json);
		json[(object)"TEM"] = Team;
	}
}

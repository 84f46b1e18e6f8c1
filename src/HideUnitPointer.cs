/*
 * Action that destroys the UnitPointer units on the grid tile at x, y, with the coordinates stored
 * under keys "X" and "Y".
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class HideUnitPointer : UnitEventAction
{
	public int x;

	public int y;

	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		// The predicate UnitPointer.IsUnitPointer filters the tile's units, and the type check
		// below limits destruction to UnitPointer instances.
		List<BaseUnit> units = GridManager.Instance.Grid.GetTileByGridPosition(x, y).GetUnits(new Predicate<BaseUnit>(UnitPointer.IsUnitPointer));
		foreach (BaseUnit item in units)
		{
			if (item is UnitPointer)
			{
				// Unity destroys the GameObject at the end of the frame, so the units stay present
				// for the rest of this frame.
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}
	}

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		if (json.Contains((object)"X"))
		{
			x = (int)json[(object)"X"];
		}
		if (json.Contains((object)"Y"))
		{
			y = (int)json[(object)"Y"];
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		base.ToJsonObject(json);
		json[(object)"X"] = x;
		json[(object)"Y"] = y;
	}
}

/*
 * Tracks the live units standing within radius tiles of Owner's tile and reports changes through
 * SendMessage: ON_ENTER when a unit joins the tracked set and ON_EXIT when it leaves. The set is
 * recomputed when an EventManager event reports a unit moving. The listeners exist only while the
 * component is enabled, and disabling it sends ON_EXIT to every tracked unit and empties the set.
 */
using System.Collections.Generic;
using UnityEngine;

public class HexTrigger : BaseMessenger
{
	public const string ON_ENTER = "LINKMESSEANGER";

	public const string ON_EXIT = "UNLINKMESSEANGER";

	public int radius;

	public BaseUnit Owner;

	private List<BaseUnit> _affectedUnits = new List<BaseUnit>(0);

	/// <summary>
	/// Lets a caller recompute the set after setting Owner; while Owner or its tile is null, the
	/// recompute does nothing.
	/// </summary>
	public void Initialize()
	{
		OnChangeTile();
	}

	private void OnEnable()
	{
		EventManager.StartListening<BaseUnit>("unitStep", OnChangeTile);
		EventManager.StartListening<BaseUnit>("CHANGETILEWITHOUTTRIGGER", OnChangeTileWithoutTrigger);
		EventManager.StartListening<BaseUnit>("TAKEDAMAGE", OnLetTakeDamage);
		EventManager.StartListening<BaseUnit>("UNITFROMOUTGRID", OnMessageFromOut);
		EventManager.StartListening<BaseUnit>("DESTROYED", OnMessageDestroyed);
		OnChangeTile();
	}

	private void OnDisable()
	{
		EventManager.StopListening<BaseUnit>("unitStep", OnChangeTile);
		EventManager.StopListening<BaseUnit>("CHANGETILEWITHOUTTRIGGER", OnChangeTileWithoutTrigger);
		EventManager.StopListening<BaseUnit>("TAKEDAMAGE", OnLetTakeDamage);
		EventManager.StopListening<BaseUnit>("UNITFROMOUTGRID", OnMessageFromOut);
		EventManager.StopListening<BaseUnit>("DESTROYED", OnMessageDestroyed);
		foreach (BaseUnit affectedUnit in _affectedUnits)
		{
			if (affectedUnit != null)
			{
				this.SendMessage(ON_EXIT, this, affectedUnit);
			}
		}
		_affectedUnits.Clear();
	}

	private void OnChangeTile()
	{
		if (Owner == null || Owner.GetTile() == null)
		{
			return;
		}
		List<Tile> list;
		// A radius of 0 covers only the owner's own tile, which is appended below in both cases.
		if (radius == 0)
		{
			list = new List<Tile>(1);
		}
		else
		{
			list = GridHelper.GetTilesInRadius(Owner.GetTile(), radius);
		}
		list.Add(Owner.GetTile());
		List<BaseUnit> list2 = new List<BaseUnit>(0);
		for (int i = 0; i < list.Count; i++)
		{
			List<BaseUnit> units = list[i].GetUnits();
			for (int j = 0; j < units.Count; j++)
			{
				// Units marked ignoreTrigger, and units that are not alive, are left out, so a
				// unit that dies gets ON_EXIT on the next recompute.
				if (!units[j].ignoreTrigger && units[j].IsAlive)
				{
					list2.Add(units[j]);
					if (!_affectedUnits.Contains(units[j]))
					{
						this.SendMessage(ON_ENTER, this, units[j]);
					}
				}
			}
		}
		for (int num = 0; num < _affectedUnits.Count; num++)
		{
			if (!list2.Contains(_affectedUnits[num]) && _affectedUnits[num] != null)
			{
				this.SendMessage(ON_EXIT, this, _affectedUnits[num]);
			}
		}
		// The new set replaces the old one whole; null entries left by destroyed units drop out
		// here without ON_EXIT.
		_affectedUnits = list2;
	}

	private void OnChangeTile(BaseUnit unit)
	{
		if (unit.GetTile() != null)
		{
			OnChangeTile();
		}
		else
		{
			// A unit with no tile is dropped from the set without ON_EXIT and without a recompute.
			_affectedUnits.Remove(unit);
		}
	}

	private void OnChangeTileWithoutTrigger(BaseUnit unit)
	{
		if (unit.GetTile() != null)
		{
			OnChangeTile();
		}
		else
		{
			_affectedUnits.Remove(unit);
		}
	}

	private void OnLetTakeDamage(BaseUnit unit)
	{
		if (_affectedUnits.Contains(unit))
		{
			// ON_EXIT is sent but the unit stays tracked, so a later recompute sends no new
			// ON_ENTER while the unit is still in range.
			this.SendMessage(ON_EXIT, this, unit);
		}
	}

	private void OnMessageFromOut(BaseUnit unit)
	{
		if (_affectedUnits.Contains(unit))
		{
			this.SendMessage(ON_EXIT, this, unit);
		}
	}

	private void OnMessageDestroyed(BaseUnit unit)
	{
		if (_affectedUnits.Contains(unit))
		{
			this.SendMessage(ON_EXIT, this, unit);
			_affectedUnits.Remove(unit);
		}
	}
}

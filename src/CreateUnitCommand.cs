using System;
using UnityEngine;

public class CreateUnitCommand : GameCommand
{
	public string unitName;

	public Tile tile;

	public Callback onStarted;

	/// <summary>
	/// False for a unit that is not a real spawn (a tutorial pointer): no creation event and no
	/// stats for it.
	/// </summary>
	public bool runCreationCallback = true;

	/// <summary>
	/// False for a unit made outside the players' moves: its id comes from uidCounter and leaves
	/// lastUID, the order the network replays, untouched.
	/// </summary>
	public bool updateNetworkOrder = true;

	/// <summary>
	/// False for a placement that asks nothing of the player's funds (a tutorial's pointer).
	/// </summary>
	public bool checkForSufficientFunds = true;

	/// <summary>True once executeCommand gave the unit an id from lastUID.</summary>
	private bool tookNetworkId;

	protected GameObject unitObject;

	protected override void executeCommand(Callback callback)
	{
		this.unitObject = ResourcesHelper.ReferencePrefab(this.unitName);

		BaseUnit component = this.unitObject.GetComponent<BaseUnit>();
		if (component == null)
		{
			component = this.unitObject.AddComponent<BaseUnit>();
		}
		// uidCounter is raised to lastUID first, so pointer ids never fall below ids already given
		// out.
		if (BaseUnit.uidCounter < BaseUnit.lastUID)
		{
			BaseUnit.uidCounter = BaseUnit.lastUID;
		}
		BaseUnit.uidCounter++;
		tookNetworkId = false;
		if (component is UnitPointer || component.identifier == "unit_point" || !updateNetworkOrder)
		{
			// Pointer units take their id from uidCounter without moving lastUID, so undo only
			// checks ids of other units.
			component.ID = BaseUnit.uidCounter;
		}
		else
		{
			component.ID = (BaseUnit.lastUID += 1);
			tookNetworkId = true;
		}

		if (component as BoostUnit == null)
		{
			component.team = GameController.Instance.CurrentTeam;
		}
		else
		{
			component.team = Team.NONE;
		}

		component.SetTile(this.tile);

		if ((component as BaseCharacter) != null && component.team != Team.NONE)
		{
			// First-team characters turn +90 degrees around Y and other teams turn -90.
			component.transform.Rotate(Vector3.up * 90f * (float)((component.team != Team.TEAM_1) ? -1 : 1));
		}
		if (component is EntrancePoint && component.team != Team.NONE)
		{
			// First-team entrance points face 180 degrees, other teams face 0.
			component.transform.localEulerAngles = Vector3.up * 180f * (float)((component.team != Team.TEAM_1) ? 0 : 1);
		}
		if (runCreationCallback)
		{
			EventManager.Send<BaseUnit>("On_Before_Create_Unit", component);
		}
		if (component is BaseCharacter)
		{
			(component as BaseCharacter).Spawn(this.onStarted);
		}
		else if (component is BoostUnit || component is EntrancePoint)
		{
			component.Spawn(this.onStarted);
		}
		else
		{
			component.Started = this.onStarted;
			if (GameController.Instance.SkipReplay)
			{
				component.MarkAsCreated();
			}
		}

		if (runCreationCallback)
		{
			StatsController.Instance.TrackCharacterUnit(component);
		}

		callback();
	}

	protected override void undoCommand(Callback callback)
	{
		if (this.unitObject != null)
		{
			BaseUnit component = this.unitObject.GetComponent<BaseUnit>();
			if (component != null && tookNetworkId)
			{
				// Undo must run in reverse order of creation: only the newest unit id can be
				// rolled back, and anything else throws.
				if (component.ID == BaseUnit.lastUID)
				{
					BaseUnit.lastUID--;
				}
				else
				{
					throw new Exception("Units ID don`t match");
				}
			}
			EventManager.Send<BaseUnit>("On_Before_Destroy_Unit", component);
			UnityEngine.Object.Destroy(this.unitObject);
		}
		callback();
	}
}

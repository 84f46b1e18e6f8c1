using System;
using UnityEngine;

public class CreateUnitCommand : GameCommand
{
	public string unitName;

	public Tile tile;

	public Callback onStarted;

	protected GameObject unitObject;

	protected override void c8f5de7ad06619c3d73c18605a33bf048(Callback callback)
	{
		this.unitObject = ResourcesHelper.c597fa431059eeff8ca4f931559ba5b56(this.unitName);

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
		if (component is UnitPointer || component.identifier == "unit_point")
		{
			// Pointer units take their id from uidCounter without moving lastUID, so undo only
			// checks ids of other units.
			component.ID = BaseUnit.uidCounter;
		}
		else
		{
			component.ID = (BaseUnit.lastUID += 1);
		}

		if (component as BoostUnit == null)
		{
			component.team = GameController.Instance.CurrentTeam;
		}
		else
		{
			component.team = Team.NONE;
		}

		component.c145eac59ee7267e01f7e0a927e050269(this.tile);

		if ((component as BaseCharacter) != null && component.team != Team.NONE)
		{
			// First-team characters turn +90 degrees around Y and other teams turn -90.
			component.transform.Rotate(Vector3.up * 90f * (float)((component.team != Team.FIRST) ? -1 : 1));
		}
		if (component is EntrancePoint && component.team != Team.NONE)
		{
			// First-team entrance points face 180 degrees, other teams face 0.
			component.transform.localEulerAngles = Vector3.up * 180f * (float)((component.team != Team.FIRST) ? 0 : 1);
		}
		EventManager.Send<BaseUnit>("On_Before_Create_Unit", component);
		if (component is BaseCharacter)
		{
			(component as BaseCharacter).cd683df58a03268027ab0eaf79b14bff4(this.onStarted);
		}
		else if (component is BoostUnit || component is EntrancePoint)
		{
			component.cd683df58a03268027ab0eaf79b14bff4(this.onStarted);
		}
		else
		{
			component.Started = this.onStarted;
			if (GameController.Instance.SkipReplay)
			{
				component.cae9e13193ec4adc9bd4fc7643e0183ae();
			}
		}

		StatsController.Instance.c78deef29b3317a77779d73a5746f51ff(component);

		callback();
	}

	protected override void ca1dcaf6f65933ea2d863eeae058de963(Callback callback)
	{
		if (this.unitObject != null)
		{
			BaseUnit component = this.unitObject.GetComponent<BaseUnit>();
			if (component != null)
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

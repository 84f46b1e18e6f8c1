using System.Collections.Generic;

public class ApplyUnitAbilitiesAction : GameAction
{
	public const int UID = 1;
	public const string ACTION_ID = "ApplyUnitAbilitiesAction";
	
	private BaseUnit _unit;
	
	private Queue<Ability> _next = new Queue<Ability>();
	
	public ApplyUnitAbilitiesAction(Tile a, Tile b)
	{
		SourceTile = a;
		DestinationTile = b;
	}
	
	public override void Execute()
	{
		IsExecuting = true;
		_unit = SourceTile.GetUnit();
		
		// Only the abilities the owner's action sets off are queued; whether each applies to the
		// destination is checked when it is dequeued.
		foreach (Ability current in _unit.abilities)
		{
			if (current.frequencyType == ExecutionFrequency.PerOwnerAction)
			{
				_next.Enqueue(current);
			}
		}
		checkNextAction();
	}
	
	/// <summary>
	/// Runs the abilities valid for the destination one at a time; each starts from the previous
	/// one's callback.
	/// </summary>
	private void checkNextAction()
	{
		if (_next.Count > 0)
		{
			Ability ability = _next.Dequeue();
			if (ability.IsAbilityValidForDest(DestinationTile))
			{
				ability.Resolve(SourceTile, DestinationTile, new Callback(onNextAction));
			}
			else
			{
				checkNextAction();
			}
		}
		else
		{
			IsExecuting = false;
		}
	}
	
	private void onNextAction()
	{
		checkNextAction();
	}
	
	public override GameActionData ToData()
	{
		GameActionData gameActionData = new GameActionData();
		// Same as UID.
		gameActionData.actionUID = 1;
		gameActionData.sourcePoint = SourceTile.Location;
		gameActionData.destinationPoint = DestinationTile.Location;
		return gameActionData;
	}
	
	/// <summary>
	/// Only tile positions are stored; the unit and queue are rebuilt in Execute.
	/// </summary>
	public override void FromData(GameActionData a)
	{
		SourceTile = GridManager.Instance.Grid.GetTileByGridPosition(a.sourcePoint);
		DestinationTile = GridManager.Instance.Grid.GetTileByGridPosition(a.destinationPoint);
	}
}

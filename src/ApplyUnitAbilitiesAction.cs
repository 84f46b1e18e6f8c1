using System.Collections.Generic;

public class ApplyUnitAbilitiesAction : GameAction
{
	public const int UID = 1;
	
	private BaseUnit _unit;
	
	private Queue<Ability> _next = new Queue<Ability>();
	
	public ApplyUnitAbilitiesAction(Tile a, Tile b)
	{
		originTile = a;
		destinationTile = b;
	}
	
	public override void Begin()
	{
		_complete = true;
		_unit = originTile.getUnit();
		
		// Only Active abilities are queued; selection is checked when each is dequeued.
		foreach (Ability current in _unit.abilities)
		{
			if (current.ability_type == AbilityType.Active)
			{
				_next.Enqueue(current);
			}
		}
		checkNextAction();
	}
	
	/// <summary>
	/// Runs selected abilities one at a time; each starts from the previous one's callback.
	/// </summary>
	private void checkNextAction()
	{
		if (_next.Count > 0)
		{
			Ability ability = _next.Dequeue();
			if (ability.wasSelected)
			{
				ability.applyActionToTeam(originTile, destinationTile, new Callback(onNextAction));
			}
			else
			{
				checkNextAction();
			}
		}
		else
		{
			_complete = false;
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
		gameActionData.actionId = 1;
		gameActionData.originTile = originTile.id;
		gameActionData.destinationTile = destinationTile.id;
		return gameActionData;
	}
	
	/// <summary>
	/// Only tile ids are stored; the unit and queue are rebuilt in Begin.
	/// </summary>
	public override void FromData(GameActionData a)
	{
		originTile = GridManager.Instance.Grid.getTileByID(a.originTile);
		destinationTile = GridManager.Instance.Grid.getTileByID(a.destinationTile);
	}
}

/// <summary>
/// Adds no behaviour of its own; triggering runs only the base action.
/// </summary>
public class HighlightCell : UnitEventAction
{
	protected override void Trigger(BaseUnit unit)
	{
		base.Trigger(unit);
	}
}

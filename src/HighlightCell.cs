/// <summary>
/// Action whose Execute runs only the base UnitEventAction step and adds nothing.
/// </summary>
public class HighlightCell : UnitEventAction
{
	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
	}
}

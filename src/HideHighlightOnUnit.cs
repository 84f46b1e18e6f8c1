/// <summary>
/// Action that calls OccluderOn on the unit's HighlightableObject, if its GameObject has one.
/// </summary>
public class HideHighlightOnUnit : UnitEventAction
{
	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		HighlightableObject component = unit.gameObject.GetComponent<HighlightableObject>();
		if (component != null)
		{
			component.OccluderOn();
		}
	}
}

/// <summary>
/// Turns the occluder on for the triggering unit's highlight. Units without HighlightableObject are
/// skipped.
/// </summary>
public class HideHighlightOnUnit : UnitEventAction
{
	protected override void Trigger(BaseUnit unit)
	{
		base.Trigger(unit);
		HighlightableObject component = unit.gameObject.GetComponent<HighlightableObject>();
		if (component != null)
		{
			component.OccluderOn();
		}
	}
}

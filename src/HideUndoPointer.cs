/// <summary>
/// Action that hides the HUD undo pointer when a HUD instance exists.
/// </summary>
public class HideUndoPointer : UnitEventAction
{
	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.SM_HideUndoPointer();
		}
	}
}

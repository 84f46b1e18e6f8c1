/// <summary>
/// Tutorial action that hides the undo pointer when a HUD instance exists.
/// </summary>
public class HideUndoPointer : UnitEventAction
{
	protected override void Trigger(BaseUnit unit)
	{
		base.Trigger(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.HideUndoPointer();
		}
	}
}

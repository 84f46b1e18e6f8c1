/// <summary>
/// Tutorial action that hides the help pointer. It does nothing when no HUD instance exists.
/// </summary>
public class HideHelpPointer : UnitEventAction
{
	protected override void Trigger(BaseUnit unit)
	{
		base.Trigger(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.HideHelpPointer();
		}
	}
}

/// <summary>
/// Action that hides the HUD help pointer, and does nothing beyond the base step when no HUD
/// exists.
/// </summary>
public class HideHelpPointer : UnitEventAction
{
	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.SM_HideHelpPointer();
		}
	}
}

/// <summary>
/// Action that hides the HUD submit pointer when a HUD instance exists.
/// </summary>
public class HideSubmitPointer : UnitEventAction
{
	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.SM_HideSubmitPointer();
		}
	}
}

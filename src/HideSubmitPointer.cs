/// <summary>
/// Tutorial action that hides the submit pointer when a HUD instance exists.
/// </summary>
public class HideSubmitPointer : UnitEventAction
{
	protected override void Trigger(BaseUnit unit)
	{
		base.Trigger(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.HideSubmitPointer();
		}
	}
}

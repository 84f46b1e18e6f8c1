/// <summary>
/// Tutorial action that hides the speech bubble when a HUD instance exists.
/// </summary>
public class HideSpeech : UnitEventAction
{
	protected override void Trigger(BaseUnit unit)
	{
		base.Trigger(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.HideSpeech();
		}
	}
}

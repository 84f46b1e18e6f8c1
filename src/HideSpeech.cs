/// <summary>
/// Action that hides the HUD speech board when a HUD instance exists.
/// </summary>
public class HideSpeech : UnitEventAction
{
	protected override void Execute(BaseUnit unit)
	{
		base.Execute(unit);
		if (HUD.Instance != null)
		{
			HUD.Instance.SM_HideSpeechBoard();
		}
	}
}

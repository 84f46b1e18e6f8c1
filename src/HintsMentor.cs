/*
 * Fills a hint panel from HintData with the localized text and title, an optional picture and the
 * avatar of the pack that owns the current map, then sizes the background to fit.
 */
using UnityEngine;

public class HintsMentor : MonoBehaviour
{
	public UILabel hint;

	public UITexture mentor;

	public UISprite background;

	public UITexture hintPicture;

	public UILabel title;

	public void SetData(GameData2.HintData hintData)
	{
		hint.text = Localization.Localize(hintData.message);
		if (!string.IsNullOrEmpty(hintData.hintTitle))
		{
			title.text = Localization.Localize(hintData.hintTitle);
		}
		else
		{
			title.text = Localization.Localize("mentor");
		}
		if (!string.IsNullOrEmpty(hintData.hintPicture))
		{
			ResourcesHelper.UpdateTexture(hintPicture, hintData.hintPicture);
			hintPicture.width = 128;
			// Keeps the aspect ratio at width 128; for example, a 256x512 texture becomes 128x256.
			hintPicture.height = (int)((float)hintPicture.mainTexture.height * (128f / (float)hintPicture.mainTexture.width));
		}
		mentor.mainTexture = ResourcesHelper.Load(ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(GameController.MapUID).mentorAvatar, typeof(Texture)) as Texture;
		// Uses the parent's bounds height plus 120, held between 300 and 1000; for example, a
		// height of 150 gives 300.
		background.height = Mathf.Clamp((int)NGUIMath.CalculateAbsoluteWidgetBounds(hint.transform.parent).size.y + 120, 300, 1000);
	}

	private void SM_Continue()
	{
		// Unity's SendMessage calls a method named CONTINUE on this GameObject's components.
		SendMessage("CONTINUE");
	}
}

/*
 * Shows one challenge pack in the pack list: its server image scaled to a fixed width, its
 * localized name, star progress and chest, and either a completion count or a greyed, unclickable
 * locked state. Tapping it raises CHALLENGE_PACK_SELECTED with the pack.
 */
using UnityEngine;

public class ChallengePackPrefab : MonoBehaviour
{
	public UILabel name;
	public ChallengePack challengePack;
	
	public UILabel completedLabel;
	public UILabel progressStars;
	public UISprite chestSprite;
	public UITexture iconTexture;

	public Shader normalShader;
	public Shader greyScaleShader;

	public int withOfTexture = 320;

	public void Initialize( ChallengePack data )
	{
		challengePack = data;
		// The texture already on the widget is unloaded before the pack's image replaces it.
		ResourcesHelper.TryUnloadTexture(iconTexture);
		ResourcesHelper.SetServerTexture(iconTexture, challengePack.imageLink);
		
		iconTexture.width = withOfTexture;
		// The height keeps the image's aspect ratio at the fixed width; for example, a 640×480
		// image at width 320 gets a height of 240.
		iconTexture.height = (int)((float)iconTexture.mainTexture.height * ((float)withOfTexture/(float)iconTexture.mainTexture.width));
        
		Initialize();
	}

	public void Initialize()
	{
		UpdateProgressBars();
		name.gameObject.GetComponentInChildren<UILocalize>().key = challengePack.nameKey;
		name.gameObject.GetComponentInChildren<UILocalize>().Localize();
	}

	private void UpdateProgressBars()
	{
		int maxProgress = ChallengesConfigCacheManager.Instance.GetChallengePackLastElementUID( challengePack.challengePackUID );
		int progress = ChallengesConfigCacheManager.Instance.GetChallengePackStars( challengePack.challengePackUID );
        
		progressStars.text = progress.ToString() + "/" + maxProgress.ToString();

		// The chest is open only when IsChallengePackPassed reports the pack as passed with both
		// flags set to true.
		chestSprite.spriteName = !ChallengesConfigCacheManager.Instance.IsChallengePackPassed(challengePack.challengePackUID, true, true) ? "chestClosed" : "chestOpen";

	}

	private void OnClick_ButtonCollect()
	{
		ChallengesConfigCacheManager.Instance.DeclareCollect( challengePack );
		
		ResetLabels();
        
        
		iconTexture.MakePixelPerfect();
	}

	public void ResetLabels()
	{
		int completedChallenges = ChallengesConfigCacheManager.Instance.GetChallengesWithGemsInPack(challengePack.challengePackUID);
		
		int maxChallenges = challengePack.challenges.Count;
		
		completedLabel.text = string.Format(Localization.Localize("challenge_complete"), completedChallenges, maxChallenges);

		// The text shows completed out of total, and the green colour is applied only when the two
		// counts are equal.
		if(completedChallenges == maxChallenges)
		{
			completedLabel.color = GameSettings.Instance.greenTextColor;
		}

		// Restores what GreyOut changes: the normal shader and the click collider on the icon's
		// parent.
		iconTexture.shader = normalShader;
		iconTexture.transform.parent.collider.enabled = true;
	}

	public void GreyOut(int neededStarsForChallengePack)
	{
		completedLabel.text = string.Format(Localization.Localize("label_unlock_needed_stars"), neededStarsForChallengePack);
		iconTexture.shader = greyScaleShader;
		iconTexture.transform.parent.collider.enabled = false;
	}

	public void SM_ButtonClicked()
	{
		EventDispatcher.DispatchEvent<ChallengePack>( Events.CHALLENGE_PACK_SELECTED, challengePack );
	}
}

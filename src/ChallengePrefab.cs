/*
 * Shows one mission button with its localized name and gem count, and starts the mission only when
 * it is unlocked.
 */
using UnityEngine;

public class ChallengePrefab : MonoBehaviour
{
	public UILabel name;
	public Challenge challenge;
	public UISprite challengeWon;

	public UILabel score;

	public void Initialize( Challenge data )
	{
		this.challenge = data;
		name.text = Localization.Localize( challenge.name );
		Initialize();
	}

	public void Initialize()
	{
		int challengeWonAmount = ChallengesConfigCacheManager.Instance.GetGemsInChallenge( challenge.uid );
		// The score label is hidden when the mission has no gems.
		score.gameObject.SetActive(challengeWonAmount > 0);
		score.text = challengeWonAmount.ToString();
	}

	public void SM_ButtonClicked()
	{
		// A locked mission shows a prompt instead of raising the event.
		if( ChallengesConfigCacheManager.Instance.IsChallengeUnlocked( challenge.uid ) == true )
		{
			EventDispatcher.DispatchEvent<Challenge>( Events.SET_CHALLENGE_PARAMETERS_AND_RUN, challenge );
		}
		else
		{
			PopupStack.Instance.ShowMessage( "complete_previous_mission_prompt" );
		}
	}
}

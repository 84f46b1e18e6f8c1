/*
 * One challenge cell on the mission map. SetChallenge stores the challenge and redraws its stars,
 * flag and star backs from the current pack, and the button handlers forward the challenge through
 * EventBus.
 */
using UnityEngine;

public class MissionPassedPrefab : MonoBehaviour {

    public UISprite[] stars;
    public UISprite[] starBacks;
    public UISprite flag;

    private Challenge _challenge;

    public Challenge Challenge
    {
        get { return _challenge; }
    }

    public void SetChallenge(Challenge cell)
    {
        _challenge = cell;
        RefreshView();
    }

    public void RefreshView()
    {
        var completeRating = ChallengesConfigCacheManager.Instance.GetGemsInChallenge(_challenge.uid);
        int n = 0;
        foreach (var sprite in stars)
        {
            Color tmp = sprite.color;
            // Stars at or past the rating fade to alpha 0.1; e.g. a rating of 2 with three stars
            // leaves stars 0 and 1 opaque and fades star 2.
            tmp.a = n >= completeRating ? 0.1f : 1f;
            sprite.color = tmp;
            n++;
        }

        if (flag != null)
        {
            // The flag and star backs read ChallengesForm.currentChallengePack, which must be set
            // before SetChallenge or RefreshView runs.
            flag.spriteName = ChallengesForm.currentChallengePack.flagSpriteName;
            flag.MakePixelPerfect();
        }
        
        foreach (var img in starBacks)
        {
            img.spriteName = ChallengesForm.currentChallengePack.backSpriteName;
        }
    }

    public void SM_EnterChallenge()
    {
        // Entering is allowed only for a challenge rated one, two or three stars.
        int rating = ChallengesConfigCacheManager.Instance.GetGemsInChallenge(_challenge.uid);
        // The rating is read again at click time rather than taken from the last redraw.
        if (rating >= 1 && rating <= 3)
        {
            EventBus.SendEvent(EventBus.ENTER_CHALLENGE, _challenge);
        }
    }

    public void SM_ShowMissionBlocker()
    {
        // The blocker event is sent with the challenge whatever its rating.
        EventBus.SendEvent(EventBus.CHALLENGE_COMPLETE_BLOCKER, _challenge);
    }

    public void SM_ClaimRewardClick()
    {
        EventBus.SendEvent(StringResolver.Resolve(1168683142));
    }
}

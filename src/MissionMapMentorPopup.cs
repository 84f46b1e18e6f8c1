/*
 * Mentor popup on the mission map. Most handlers first hide the popup by sending SM_HidePopup to
 * their own GameObject, then act: open sign-up, grant a three-star reward, or just close. The
 * play-another-team and play-online handlers clear the whole PopupStack instead.
 */
using UnityEngine;

public class MissionMapMentorPopup : MonoBehaviour
{
    public UITexture mentorTexture;

    public void SetMentorTexture(string mentorAvatarPath)
    {
        mentorTexture.mainTexture = ResourcesHelper.Load(mentorAvatarPath, typeof(Texture)) as Texture;
        mentorTexture.MakePixelPerfect();
    }

    public void SM_LogIn()
    {
        SendMessage("SM_HidePopup");
        GUIController.Instance.SM_ShowSignUpForm();
    }

    public void SM_ClaimReward()
    {
        SendMessage("SM_HidePopup");

        // Picks a random unfinished challenge of the current pack and marks it complete with 3
        // stars, both through the network and in the local tutorial stars.
        int challengeUID = ChallengesConfigCacheManager.Instance.GetRandomNotCompleteChallengeFromCurrentPack().uid;
        NetworkController.Instance.CompleteMission(challengeUID, 3);
        ChallengesConfigCacheManager.Instance.SetTutorialStars(challengeUID, 3);
    }

    public void SM_CreateAccount()
    {
        SendMessage("SM_HidePopup");
        // SM_LogIn sends SM_HidePopup as well, then opens the sign-up form.
        SM_LogIn();
    }

    public void SM_PlayAnotherTeam()
    {
        PopupStack.Instance.Clear();
        int nextTeamIndex =
            ChallengesConfigCacheManager.Instance.GetAllPacks().IndexOf(ChallengesForm.currentChallengePack);
        // Packs are cycled in list order and the last one wraps to the first; e.g. with 4 packs,
        // index 3 starts pack 0 and index 1 starts pack 2. A current pack not in the list gives
        // index -1, which starts pack 0.
        if ((nextTeamIndex) ==
            (ChallengesConfigCacheManager.Instance.GetAllPacks().Count - 1))
        {
            EventBus.SendEvent(EventBus.START_MISSION_PACK, ChallengesConfigCacheManager.Instance.GetAllPacks()[0]);
        }
        else
        {
            EventBus.SendEvent(EventBus.START_MISSION_PACK, ChallengesConfigCacheManager.Instance.GetAllPacks()[nextTeamIndex + 1]);
        }
    }

    public void SM_ContinueStory()
    {
        SendMessage("SM_HidePopup");
    }

    public void SM_Continue()
    {
        SendMessage("SM_HidePopup");
    }
    
    public void OnPlayOnlineEvent()
    {
        // Clears every stacked popup before opening blitz.
        PopupStack.Instance.Clear();
        GUIController.Instance.SM_ShowBlitz();
    }
}

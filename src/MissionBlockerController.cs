/*
 * Popup shown when a mission pack is blocked, with the pack's mentor portrait and a localized
 * explanation. SetChallenge must be called before Start, because Start reads the challenge and the
 * newChallenge flag, and every tracking call looks up the pack by that challenge's uid. The
 * continue button shows only for a newly begun challenge; continue opens blitz, and close
 * re-enters the challenge.
 */
using UnityEngine;

public class MissionBlockerController : MonoBehaviour
{
    public UITexture mentorTexture;
    public GameObject continueButton;
    public UILabel description;
    private bool newChallenge = false;
    private Challenge challenge;

    public void SetChallenge(Challenge ch)
    {
        challenge = ch;
        // Only a stored value of exactly 1 counts; a missing key reads as 0, so the continue
        // button stays hidden.
        newChallenge = PlayerPrefsExt.GetInt("newChallengeBegin", 0) == 1;
    }

    void Start()
    {
        if (ChallengesForm.currentChallengePack != null)
        {
            mentorTexture.mainTexture = ResourcesHelper.Load(ChallengesForm.currentChallengePack.mentorAvatar, typeof (Texture)) as Texture;
        }

        continueButton.SetActive(newChallenge);

        // The text key suffix is missmap_firstVisit minus campainStartBonus, clamped to 1..5; e.g.
        // 4 - 1 gives blue_star_block_text_label3, and any result of 0 or less gives label1.
        description.text = Localization.Localize("blue_star_block_header_label") + " " +
                           Localization.Localize(
                               "blue_star_block_text_label" + Mathf.Clamp(
                                       PlayerPrefsExt.GetInt("missmap_firstVisit") -
                                       PlayerPrefsExt.GetInt("campainStartBonus"), 1, 5));

        if (newChallenge)
        {
            // The tracked pack id is challengePackUID minus 10000, sent as a string; e.g. 10003 is
            // sent as "3".
            KontagentEventTracker.Instance.Track(KontagentEventTracker.EventType.DesignEvent_1, new object[]{"new_pack_continue", (ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid).challengePackUID-10000).ToString()});
        }
        else
        {
            KontagentEventTracker.Instance.Track(KontagentEventTracker.EventType.DesignEvent_1, new object[]{"new_pack_close", (ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid).challengePackUID-10000).ToString()});
        }
    }

    void SM_ContinueClick()
    {
        SendMessage("SM_HidePopup");
        GUIController.Instance.SM_ShowBlitz();
        
        // The continue-now event is tracked only for authenticated users, after the popup is
        // hidden and blitz is shown.
        if(NetworkController.IsAuthenticated)
            KontagentEventTracker.Instance.Track(KontagentEventTracker.EventType.DesignEvent_1, new object[]{"new_pack_continue_now", (ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid).challengePackUID-10000).ToString()});
    }
    
    void SM_CloseClick()
    {
        SendMessage("SM_HidePopup");
        // isWarningPopup is cleared only for the ENTER_CHALLENGE send and restored afterwards, so
        // listeners get the challenge without its warning flag while the stored challenge keeps
        // its own value.
        bool isWraningPopup = challenge.isWarningPopup;
        challenge.isWarningPopup = false;
        EventBus.SendEvent(EventBus.ENTER_CHALLENGE, challenge);
        challenge.isWarningPopup = isWraningPopup;
        KontagentEventTracker.Instance.Track(KontagentEventTracker.EventType.DesignEvent_1, new object[]{"new_pack_close", (ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challenge.uid).challengePackUID-10000).ToString()});
    }

    void Update()
    {
    }
}

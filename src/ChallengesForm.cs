/*
 * Drives the mission map for the pack held in the static currentChallengePack. While enabled, it
 * subscribes to challenge, mentor and reward events. On enable it reloads the pack backgrounds,
 * rebuilds one marker per challenge from that challenge's gems, unlock and last-in-pack state,
 * refreshes the next-mission label and runs the startup mentor check. Marker clicks arrive as
 * OpenMentor events and open a teacher, blocker or pack reward popup through PopupStack; closing
 * those popups brings the back and next buttons back. Completed-mission responses queue card and
 * coin reward popups from a coroutine, and currentChallengePack must be set before the component
 * is enabled.
 */
using UnityEngine;

using System;

using System.Collections;
using System.Collections.Generic;

using Random = UnityEngine.Random;


//==============================================================================================================================

public partial class ChallengesForm : MonoBehaviour
{
	public bool isMain;
	
	public UIGrid challengesGrid;
	public UITablePositioned newPacksChallengesGrid;
	public UILabel completed;
	public UITexture iconTexture;
	public GameObject challengePackPrefab;
	public GameObject challengePrefab;
	
	public GameObject missionPassedPrefab;
	public GameObject missionOpenedPrefab;
	public GameObject missionBlocker;
	public GameObject missionTreasureOpenPrefab;
	public GameObject missionTreasureClosePrefab;
	public GameObject missionsContainer;
	public UIPanel missionsContainerPanel;
	
	public GUIController guiController;
	
	public UITexture[] backgrounds;
	
	public UILabel NextMissionLable;
	
	public GameObject teacherPopup;
	public GameObject teacherButtons;
	private GameObject teacherChallenges;
	
	public GameObject teacherChallengeRewardOffline;
	public GameObject teacherChallengeRewardOnline;
	public GameObject teacherChallengeRewardPreview;
	public GameObject teacherChallengeRewardComeback;
	public GameObject teacherBlockerPopup;
	public GameObject tutorialComplete;
	public GameObject missionMapComplete;
	
	public GameObject missionRewardCard;
	public GameObject missionRewardCoins;
		
	public GameObject buttonBack;
	public GameObject buttonNextMission;

	public UIPanel dragablePanel;

	/// <summary>
	/// Static, so the pack chosen through the change event survives the form being disabled and
	/// re-enabled; every rebuild, background load and mentor avatar reads it, so it must be
	/// non-null before OnEnable runs.
	/// </summary>
	public static ChallengePack currentChallengePack;
	/// <summary>
	/// Set when a challenge is launched and compared in ChallengeMentor with the last in-progress
	/// challenge, so the mission-map-complete popup appears only on the return from that challenge;
	/// it is reset to 0 once that popup is shown.
	/// </summary>
	public static int enteredChallengeUID;
	
	/// <summary>
	/// Static guard that keeps the tutorial-complete popup to at most one showing while the app
	/// keeps running, even across re-enables of this form.
	/// </summary>
	public static bool tutorialComplitedPopupShowed;
	
	/// <summary>
	/// Captured in OnDisable and reapplied by RestorePanelPosition, so the map can come back
	/// scrolled to where the player left it.
	/// </summary>
	private static Vector3 startDragablePanelPosition;
	private UIScrollView dragablePanelScrollView;
	
	public static bool teacherShowedAfterBlocker;
	
	/// <summary>
	/// Holds every marker InitializeChallengeForm creates, so DeinitializeForm can destroy them
	/// before the next rebuild; without it, markers would pile up in missionsContainer.
	/// </summary>
	private BetterList<GameObject> misssionPrefabs = new BetterList<GameObject>();
	
	/// <summary>
	/// Side buttons shown next to the teacher popup; they are never added to PopupStack, so they
	/// are destroyed explicitly on close and on disable.
	/// </summary>
	private GameObject teacherButtonsPopup;
	
	/// <summary>
	/// Subscribes first and then rebuilds the map at once through ChallengeCompleteCheck, which is
	/// why currentChallengePack must already hold a pack at this point.
	/// </summary>
	public void OnEnable()
	{
		EventManager.AddListener<Challenge>(EventType.Challenges_AttemptChallenge, _Challenges_StartChallengeHandler);
		EventManager.AddListener<ChallengePack>(EventType.Challenges_Change_ChallengePack, _ChallengesForm_ChangeRequestHandler);
		
		EventManager.AddListener<Challenge>(EventType.OpenMentor, ChallengeMentorHandler);
		EventManager.AddListener<Challenge>(EventType.ChallengeMentor, ShowBlockerPopup);
		
		EventManager.AddListener<MissionsCompletedResponse>(EventType.Challenges_ChallengeCompleted, CheckIfSystemComplete);
		
		EventManager.AddListener(EventType.MissionMap_PassedCardReward_fr_am, ChallengeMentorPackDone);
		EventManager.AddListener(EventType.MissionMap_TeacherRestart, MissionMapTeacherRestartHandler);
		
		ChallengeCompleteCheck();
		
		ChallengesConfigCacheManager.Instance.ResetCurrentPackUI(false);
	}
	
	/// <summary>
	/// Removes exactly the handlers OnEnable added, so a re-enabled form never receives any event
	/// twice.
	/// </summary>
	public void OnDisable()
	{
		EventManager.RemoveListener<Challenge>(EventType.Challenges_AttemptChallenge, _Challenges_StartChallengeHandler);
		EventManager.RemoveListener<ChallengePack>(EventType.Challenges_Change_ChallengePack, _ChallengesForm_ChangeRequestHandler);
		
		EventManager.RemoveListener<Challenge>(EventType.OpenMentor, ChallengeMentorHandler);
		EventManager.RemoveListener<Challenge>(EventType.ChallengeMentor, ShowBlockerPopup);
		
		EventManager.RemoveListener<MissionsCompletedResponse>(EventType.Challenges_ChallengeCompleted, CheckIfSystemComplete);
		
		EventManager.RemoveListener(EventType.MissionMap_PassedCardReward_fr_am, ChallengeMentorPackDone);
		EventManager.RemoveListener(EventType.MissionMap_TeacherRestart, MissionMapTeacherRestartHandler);
		
		// Unity фейлит при выгрузке текстур через Resources.UnloadAsset
		// Так что для освобождения памяти вручную выгружаем текстуры
		foreach (UITexture background in backgrounds)
		{
			ResourcesHelper.Unload(background.mainTexture);
			// Clearing the reference stops the widget from pointing at a texture that was just
			// unloaded; ResetBackgrounds loads fresh textures on the next enable.
			background.mainTexture = null;
		}
		
		startDragablePanelPosition = dragablePanel.cachedTransform.localPosition;
		// The buttons live outside PopupStack, so without this they would outlive the form.
		Destroy(teacherButtonsPopup);
		
		// Unity's null check also skips a popup that has already been destroyed; a live teacher or
		// blocker popup gets to run its ShowHimDone handler.
		if(teacherChallenges != null)
			teacherChallenges.SendMessage("ShowHimDone");
	}
	
	/// <summary>
	/// Caches both components before OnEnable runs, because the rebuild it triggers uses them
	/// through ResetDragablePanelWithoutBounds.
	/// </summary>
	private void Awake()
	{
		missionsContainerPanel = missionsContainer.GetComponent<UIPanel>();
		dragablePanelScrollView = dragablePanel.GetComponent<UIScrollView>();
	}

	// Destroy instantiated prefabs
	public void DeinitializeForm()
	{
		// Destroy only takes effect at the end of the frame, so unparenting first removes the
		// marker from missionsContainer at once, before the rebuild in the same frame adds the new
		// markers.
		for(int i = 0; i < misssionPrefabs.size; i++) 
		{
			misssionPrefabs[i].transform.parent = null;
			Destroy(misssionPrefabs[i]);
		}
		
		misssionPrefabs = new BetterList<GameObject>();
	}
	
	/// <summary>
	/// Remembers which challenge is launched so ChallengeMentor can recognise the return from it,
	/// then loads the challenge scene.
	/// </summary>
	public void _Challenges_StartChallengeHandler(Challenge request)
    {
		enteredChallengeUID = request.uid;
		SceneLoader.LoadChallenge(request);
    }
	
	/// <summary>
	/// If the sub-challenges view is not the top of the navigation path, it is opened through
	/// guiController; if it already is, the map is rebuilt in place for the new pack.
	/// </summary>
	public void _ChallengesForm_ChangeRequestHandler(ChallengePack request)
    {
		currentChallengePack = request;
		
		if(guiController.viewPath.Peek().type != ViewType.SubChallenges)
			guiController.SM_ShowSubChallengesForm();
		else
			ChallengeCompleteCheck();
    }
	
	/// <summary>
	/// Loads one texture per background widget, named by the pack's background prefix plus the
	/// widget's index: a prefix "bg" with three widgets loads bg0, bg1 and bg2.
	/// </summary>
	public void ResetBackgrounds()
    {
		int index = 0;
		foreach (UITexture background in backgrounds) {
			background.mainTexture = (Texture2D)ResourcesHelper.Load(currentChallengePack.background + index, typeof(Texture2D));
			index++;
		}
    }
	
	public void ReInitializeChallengeForm()
    {
		DeinitializeForm();
		InitializeChallengeForm();
    }
	
	/// <summary>
	/// Places each marker at its challenge's DisplayPosition. A challenge with gems gets a passed
	/// marker, or an open treasure if it is the pack's last. An unlocked gemless challenge gets an
	/// opened marker or a blocker; if it is the last, it gets a closed or open treasure depending
	/// on whether the pack counts as passed. A locked last challenge gets a closed treasure, and
	/// other locked challenges get no marker.
	/// </summary>
	public void InitializeChallengeForm()
	{
		List<Challenge> challenges = currentChallengePack.challenges;
		GameObject prefab = null;
		
		for (int i = 0; i < challenges.Count; i++)
		{
			if (ChallengesConfigCacheManager.Instance.GetGemsInChallenge(challenges[i].uid) > 0)
			{
				prefab = NGUITools.AddChild(missionsContainer, 
					!ChallengesConfigCacheManager.Instance.IsChallengeLastInPack(challenges[i].uid) ? missionPassedPrefab : missionTreasureOpenPrefab);
				prefab.transform.localPosition = new Vector3(challenges[i].DisplayPosition.x, challenges[i].DisplayPosition.y, 0.0f);
				prefab.GetComponent<MissionPassedPrefab>().SetChallenge(challenges[i]);
			
				misssionPrefabs.Add(prefab);
			}
			else if (ChallengesConfigCacheManager.Instance.IsChallengeUnlocked(challenges[i].uid))
			{
				// An isWordMash challenge becomes a blocker only while connected and with the
				// stored cache expiry earlier than the stored current time; with neither key
				// saved, the defaults give 0 >= 1, which fails, so a connected isWordMash
				// challenge is blocked.
				if(!challenges[i].isWordMash 
					|| !NetworkController.IsConnected 
					|| PlayerPrefsExt.GetInt("AvailableWordsCacheExpiryTime", 0) >= PlayerPrefsExt.GetInt("CurrentTime", 1))
				{
					prefab = NGUITools.AddChild(missionsContainer, 
						!ChallengesConfigCacheManager.Instance.IsChallengeLastInPack(challenges[i].uid) ? missionOpenedPrefab 
						: !ChallengesConfigCacheManager.Instance.IsChallengePackPassed(currentChallengePack.challengePackUID, false, true) ? missionTreasureClosePrefab 
						: missionTreasureOpenPrefab);
					prefab.transform.localPosition = new Vector3(challenges[i].DisplayPosition.x, challenges[i].DisplayPosition.y, 0.0f);
					prefab.GetComponent<MissionPassedPrefab>().SetChallenge(currentChallengePack.challenges[i]);
			
					misssionPrefabs.Add(prefab);
				}
				else
				{
					prefab = NGUITools.AddChild(missionsContainer, missionBlocker);
			
					prefab.transform.localPosition = new Vector3(challenges[i].DisplayPosition.x, challenges[i].DisplayPosition.y, 0.0f);
					prefab.GetComponent<MissionPassedPrefab>().SetChallenge(currentChallengePack.challenges[i]);
			
					misssionPrefabs.Add(prefab);
				
					// The flag is set right after the check, so the tracking event fires once
					// across all later markers and rebuilds; the level id is the pack UID minus
					// 10000, so pack 10003 reports "3".
					if (PlayerPrefsExt.GetInt("ShowWordMashMessage", 0) == 0)
						KontagentEventTracker.Instance.Track("mission_word_network_https",
							new object[] {"level_id", (currentChallengePack.challengePackUID - 10000).ToString()});		
					PlayerPrefsExt.SetInt("ShowWordMashMessage", 1);
				}
			}
			else if (ChallengesConfigCacheManager.Instance.IsChallengeLastInPack(challenges[i].uid))
			{
				prefab = NGUITools.AddChild(missionsContainer, missionTreasureClosePrefab);
			
				prefab.transform.localPosition = new Vector3(challenges[i].DisplayPosition.x, challenges[i].DisplayPosition.y, 0.0f);
				prefab.GetComponent<MissionPassedPrefab>().SetChallenge(currentChallengePack.challenges[i]);
			
				misssionPrefabs.Add(prefab);
			}
		}
	}
	
	/// <summary>
	/// When a next challenge exists and differs from the last in-progress or available one, the
	/// blocked-mission text is built from the localized prefix and challenge name. Otherwise, if
	/// that last challenge has no gems yet, the no-challenge text is shown. In every other case the
	/// label's parent is hidden.
	/// </summary>
	private void UpdateNextMissionLabel()
	{
		int nextChallengeUID = ChallengesConfigCacheManager.Instance.ReturnNextChallengeUIDNodeByPackUID(currentChallengePack.challengePackUID);
		int lastUID = ChallengesConfigCacheManager.Instance.
			GetLastInProgressOrAvailableChallengeUIDByPack().uid;
		Challenge curChallenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID(nextChallengeUID);
		
		if (curChallenge != null && nextChallengeUID != lastUID)
		{
			string thisIsMissionLabel = Localization.Localize("R_MISSION") + " " + 
										Localization.Localize(curChallenge.name) +
										" is blocked. Word Mash available when in IMA Connect";
			
			NextMissionLable.transform.parent.gameObject.SetActive(true);
			NextMissionLable.text = thisIsMissionLabel;
		}
		else if (ChallengesConfigCacheManager.Instance.GetGemsInChallenge(lastUID) == 0)
		{
			NextMissionLable.transform.parent.gameObject.SetActive(true);
			NextMissionLable.text = Localization.Localize("CHALLANGE_NO_CHALLENGE");
		}
		else
		{
			NextMissionLable.transform.parent.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Falls back to the last in-progress or available challenge when the pack has no next node,
	/// and opens the blitz view only when neither resolves to a challenge; the OpenMentor broadcast
	/// reaches ChallengeMentorHandler while the form is enabled.
	/// </summary>
	private void ShowNextMission()
	{
		int nextChallengeUID = ChallengesConfigCacheManager.Instance.ReturnNextChallengeUIDNodeByPackUID(currentChallengePack.challengePackUID);
		Challenge nextChallenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID(nextChallengeUID);
		
		if (nextChallenge == null)
		{
			nextChallengeUID = ChallengesConfigCacheManager.Instance.GetLastInProgressOrAvailableChallengeUIDByPack().uid;
			nextChallenge = ChallengesConfigCacheManager.Instance.GetChallengeByUID(nextChallengeUID);
		}
		
		if (nextChallenge != null)
			EventManager.Broadcast<Challenge>(EventType.OpenMentor, nextChallenge);
		else
			guiController.SM_ShowBlitz();
	}
	
	/// <summary>
	/// AddMissingComponent reuses an existing SetPanelPosition, so repeated calls only overwrite
	/// its target position.
	/// </summary>
	public void RestorePanelPosition()
	{
		var add = NGUITools.AddMissingComponent<SetPanelPosition>(dragablePanel.gameObject);
		add.position = startDragablePanelPosition;
		
		ResetPosition resetPos = dragablePanel.GetComponent<ResetPosition>();
		if (resetPos != null)
			resetPos.skipOnce = true;
	}	
	
	/// <summary>
	/// Moves the panel by the offset from start to trans in panel space and shifts clipOffset the
	/// opposite way, bringing the widget to where start was; locked axes are zeroed. Example: a
	/// widget at local (300, 40), start at (100, 40), horizontal-only scrolling gives local (200,
	/// 0), so the panel moves to x − 200 and clipOffset.x grows by 200. RestrictWithinBounds(true)
	/// then snaps it back inside the scroll bounds.
	/// </summary>
	private void CenterPanelOnWidget(Transform trans, Vector3 start) 
	{
		if (trans != null && dragablePanelScrollView != null && dragablePanelScrollView.panel != null)
		{
			// Figure out the difference between the chosen child and the panel's center in local coordinates
			Transform panelTrans = dragablePanelScrollView.panel.cachedTransform;
			Vector3 cp = panelTrans.InverseTransformPoint(trans.position); // target object
			Vector3 cc = panelTrans.InverseTransformPoint(start); // panel
			
			Vector3 local = cp - cc;
			
			if (!dragablePanelScrollView.canMoveHorizontally) local.x = 0f;
			if (!dragablePanelScrollView.canMoveVertically) local.y = 0f;
			
			local.z = 0f;
		
			Vector3  offset = -local;

			Vector2 co = dragablePanelScrollView.panel.clipOffset;
			co.x -= offset.x;
			co.y -= offset.y;

			dragablePanelScrollView.panel.clipOffset = co;
			
			dragablePanelScrollView.panel.cachedGameObject.transform.localPosition = panelTrans.localPosition - local;
			dragablePanelScrollView.RestrictWithinBounds(true);
		}
	}
	
	//------------
	//UI Triggers
	//------------	
	private void ChallengeMentor(bool onStartup) 
	{
		// Skips the whole check while the sub-challenges view is still loading.
		if (guiController.IsSubChallengesloading) return;

		if(ChallengesConfigCacheManager.Instance.IsChallengePackPassed(currentChallengePack.challengePackUID, false, true))
		{
			ShowChallengeRewardComplitionOnlinePopup();
		}
		else 
		if (ChallengesConfigCacheManager.Instance.IsChallengePackPassed(currentChallengePack.challengePackUID, true, true) && !onStartup)
		{
			GameObject teacherRewardComeBackPopup = (GameObject)Instantiate(teacherChallengeRewardComeback);
			
			teacherRewardComeBackPopup.GetComponent<MissionMapMentorPopup>().SetMentorTexture(currentChallengePack.mentorAvatar);
			PopupStack.Instance.AddPopUp(teacherRewardComeBackPopup);
		}
		else 
		if (!onStartup)
		{
			GameObject teacherRewardPreviewPopup = (GameObject)Instantiate(teacherChallengeRewardPreview);
			
			teacherRewardPreviewPopup.GetComponent<MissionMapMentorPopup>().SetMentorTexture(currentChallengePack.mentorAvatar);
			PopupStack.Instance.AddPopUp(teacherRewardPreviewPopup);
		}
		else
		if (ChallengesConfigCacheManager.Instance.IsChallengePackCleared(currentChallengePack.challengePackUID) && 
			!ChallengesConfigCacheManager.Instance.TutorialPassed(currentChallengePack.challengePackUID))
		{
			// ChallengeAttemptProgress defaults to 1, so with no saved value the popup is allowed.
			if (PlayerPrefsExt.GetInt("ChallengeAttemptProgress", 1) > 0)
			{
				ShowTutorialComplitedPopup();
			}
		}
		else
		if (ChallengesConfigCacheManager.Instance.GetGemsInChallenge(ChallengesConfigCacheManager.Instance.GetLastChallengeUIDInProgress().uid)> 0
			&& !ChallengesConfigCacheManager.Instance.IsAirhorned()
			&& enteredChallengeUID == ChallengesConfigCacheManager.Instance.GetLastChallengeUIDInProgress().uid)
		{
			// Cleared first so a later startup check does not show the popup again for the same
			// return.
			enteredChallengeUID = 0;
			ShowMissionMapCompletePopup();
		}
	}

	/// <summary>
	/// Uses the preview prefab, the same popup ChallengeMentor shows for a pack that is not passed.
	/// </summary>
	private void ChallengeMentorPackDone() 
	{
		GameObject teacherRewardCompletePopup = (GameObject)Instantiate(teacherChallengeRewardPreview);
			
		teacherRewardCompletePopup.GetComponent<MissionMapMentorPopup>().SetMentorTexture(currentChallengePack.mentorAvatar);
		PopupStack.Instance.AddPopUp(teacherRewardCompletePopup);
	}
	
	/// <summary>
	/// Does nothing while a teacher popup is current. The pack's last challenge goes to the
	/// pack-level ChallengeMentor check. A gemless isWordMash challenge failing the same network
	/// and cache test as InitializeChallengeForm gets the blocker. Any other challenge opens the
	/// teacher popup with its side buttons, and the back button, next button and label are hidden.
	/// </summary>
	private void ChallengeMentorHandler(Challenge request)
	{
		Challenge challenge = request as Challenge;
		
		if(PopupStack.CurrentPopupType == PopupIdentifier.PopupType.TeacherChallenges)
			return;
		
		if (ChallengesConfigCacheManager.Instance.IsChallengeLastInPack(challenge.uid))
		{
			ChallengeMentor(false);
		}
		else
		if (ChallengesConfigCacheManager.Instance.GetGemsInChallenge(challenge.uid) <= 0 && 
			challenge.isWordMash && NetworkController.IsConnected && 
			PlayerPrefsExt.GetInt("AvailableWordsCacheExpiryTime", 0) < PlayerPrefsExt.GetInt("CurrentTime", 1))
		{
			ShowBlockerPopup(challenge);
		}
		else
		{
			teacherChallenges = (GameObject)Instantiate(teacherPopup);
			teacherChallenges.GetComponent<TeacherChallenges>().UpdateView(challenge);
			
			teacherChallenges.GetComponent<Popup>().onCancel = ChallengesTeacherCloseHandler;
			
			PopupStack.Instance.AddPopUp(teacherChallenges);
			
			teacherButtonsPopup = (GameObject)Instantiate(teacherButtons);
			
			// The buttons are a separate object, so they take the teacher popup's panel depth to
			// draw on the same layer.
			teacherButtonsPopup.GetComponent<UIPanel>().depth = teacherChallenges.GetComponent<UIPanel>().depth;
			
			EventDelegate.Add(teacherButtonsPopup.transform.Find("LeftTeacher").GetComponent<UIEventTrigger>().onClick, new EventDelegate.Callback(ChallengesTeacherCloseHandler));
			// The trailing true makes this a one-shot callback that NGUI removes after its first
			// click.
			EventDelegate.Add(teacherButtonsPopup.transform.Find("RightTeacher").GetComponent<UIEventTrigger>().onClick, 
							  new EventDelegate.Callback (delegate() {
					teacherChallenges.SendMessage("ShowHimDone");
				}), true);
			buttonBack.SetActive(false);
			buttonNextMission.SetActive(false);
			NextMissionLable.transform.parent.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Also reached directly through the ChallengeMentor event; unlike the teacher path, it leaves
	/// the back button visible and creates no side buttons.
	/// </summary>
	private void ShowBlockerPopup(Challenge request)
	{
		teacherChallenges = (GameObject)Instantiate(teacherBlockerPopup);
		teacherChallenges.GetComponent<MissionBlockerController>().SetChallenge(request);
		
		teacherChallenges.GetComponent<Popup>().onCancel = ChallengesTeacherCloseHandler;
			
		PopupStack.Instance.AddPopUp(teacherChallenges);
		
		buttonNextMission.SetActive(false);
		NextMissionLable.transform.parent.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Shared close path for the teacher popup, the blocker popup and the left teacher button: it
	/// clears the whole PopupStack, not only this popup, then shows the buttons and recomputes the
	/// label rather than simply showing it.
	/// </summary>
	private void ChallengesTeacherCloseHandler()
	{
		PopupStack.Instance.Clear();
		Destroy(teacherButtonsPopup);
		
		buttonBack.SetActive(true);
		buttonNextMission.SetActive(true);
		
		UpdateNextMissionLabel();
		
		teacherShowedAfterBlocker = false;
	}
	
	/// <summary>
	/// The online popup needs all three network conditions; if any one is missing, the offline
	/// popup is shown.
	/// </summary>
	private void ShowChallengeRewardComplitionOnlinePopup()
	{
		if(NetworkController.IsConnected && NetworkController.IsAuthenticated && NetworkController.IsComplete)
		{
			GameObject teacherRewardOnlinePopup = (GameObject)Instantiate(teacherChallengeRewardOnline);
			teacherRewardOnlinePopup.GetComponent<MissionMapMentorPopup>().SetMentorTexture(currentChallengePack.mentorAvatar);
			PopupStack.Instance.AddPopUp(teacherRewardOnlinePopup);
		}
		else
		{
			GameObject teacherRewardOfflinePopup = (GameObject)Instantiate(teacherChallengeRewardOffline);
			teacherRewardOfflinePopup.GetComponent<MissionMapMentorPopup>().SetMentorTexture(currentChallengePack.mentorAvatar);
			PopupStack.Instance.AddPopUp(teacherRewardOfflinePopup);
		}	
	}
	
	/// <summary>
	/// Acts only while connected but not both authenticated and complete; when offline or fully
	/// signed in, nothing happens and the flag stays unset, so a later check can still show the
	/// popup.
	/// </summary>
	private void ShowTutorialComplitedPopup()
	{
		if (tutorialComplitedPopupShowed) return;
			
		if(NetworkController.IsConnected)
		{
			if(!NetworkController.IsAuthenticated || !NetworkController.IsComplete)
			{
				GameObject teacherTutorialCompletePopup = (GameObject)Instantiate(tutorialComplete);
				teacherTutorialCompletePopup.GetComponent<MissionMapMentorPopup>().SetMentorTexture(currentChallengePack.mentorAvatar);
				PopupStack.Instance.AddPopUp(teacherTutorialCompletePopup);
				
				KontagentEventTracker.Instance.Track("tutorial_complete_https",
					new object[] {"platf_source"});		
				
				tutorialComplitedPopupShowed = true;
				PlayerPrefsExt.SetInt("ShowTutorialCompletePopup", 1);
				PlayerPrefsExt.Save();
			}
		}
	}
	
	/// <summary>
	/// SetAirhorned is called only when the popup is actually created, so under other network
	/// states the popup stays eligible for a later check.
	/// </summary>
	private void ShowMissionMapCompletePopup()
	{
		if(NetworkController.IsConnected)
		{
			if(!NetworkController.IsAuthenticated || !NetworkController.IsComplete)
			{
				GameObject teacherMissionMapCompletePopup = (GameObject)Instantiate(missionMapComplete);
				teacherMissionMapCompletePopup.GetComponent<MissionMapMentorPopup>().SetMentorTexture(currentChallengePack.mentorAvatar);
				PopupStack.Instance.AddPopupToBegin(teacherMissionMapCompletePopup);
				ChallengesConfigCacheManager.Instance.SetAirhorned();
			}
		}
	}
	
	/// <summary>
	/// Assigning onChange replaces any earlier handler, so repeated rebuilds don't stack resets;
	/// the forced Refresh lets the reset run right after the markers change.
	/// </summary>
	private void ChallengeCompleteCheck () 
	{
		DoFormTweening ();
		
		if (missionsContainerPanel != null)
		{
			missionsContainerPanel.onChange = ResetDragablePanelWithoutBounds;
			missionsContainerPanel.Refresh();
		}
	}
	
	/// <summary>
	/// Runs the full rebuild from currentChallengePack; ChallengeMentor gets true, so only the
	/// startup-only popups or the reward popup for a passed pack can appear.
	/// </summary>
	private void DoFormTweening ()
	{
		ChallengesConfigCacheManager.Instance.ResetCurrentPackUI();
		ResetBackgrounds();
		ReInitializeChallengeForm();
		UpdateNextMissionLabel();
		ChallengeMentor(true);
	}
	
	/// <summary>
	/// Re-runs the startup mentor check, with the same limited set of popups as a rebuild.
	/// </summary>
	private void MissionMapTeacherRestartHandler()
	{
		ChallengeMentor(true);
	}
	
	/// <summary>
	/// The coroutine runs on this component, so it stops if the game object is deactivated or
	/// destroyed before it ends.
	/// </summary>
	private void CheckIfSystemComplete(MissionsCompletedResponse response)
	{
		StartCoroutine(ShowMissionRewards(response.Gear, response.completedContent));
	}
	
	/// <summary>
	/// Adds one card popup per Card reward, then waits half a second and brings a coin popup to the
	/// front when completedContent is positive; other reward types show nothing. With two card
	/// rewards and 50 coins, two card popups appear, and 0.5 s later the coin popup for 50.
	/// </summary>
	private IEnumerator ShowMissionRewards(List<MissionReward> rewards, int completedContent)
	{
		foreach (MissionReward reward in rewards)
		{
			if (reward.ItemName == MissionRewardTypes.Card)
			{
				// eCard starts as an empty config and is replaced by each extra set that contains
				// the card, so the last match wins; with no match, the popup uses the empty
				// config's icon and name.
				ExtraCardConfig eCard = new ExtraCardConfig();
						
				var worldcards = ExtraCardsConfig.Instance.GetAllExtras();
				
				foreach (ExtraCardConfig card in worldcards)
				{
					if(card.ContainsCard(reward.id))
						eCard = card;
				}
				
				// Recorded as recently unlocked whether or not a matching set was found.
				ExtraCardsConfig.Instance.recentlyUnlockedCards.Add(reward.id);
				reward.contentConfig = eCard;
				
				GameObject rPopup = (GameObject)Instantiate(missionRewardCard);
				rPopup.GetComponent<RewardPopupController>().UpdatePopup(reward.contentConfig.iconName, Localization.Localize(reward.contentConfig.Name));
				
				PopupStack.Instance.AddPopUp(rPopup, false, Vector3.zero);
			}
		}
		
		yield return new WaitForSeconds(0.5f);
		
		if (completedContent > 0)
			PopupStack.Instance.MoveToFront(ShowCoinReward(completedContent, delegate() {}));
	}
	
	/// <summary>
	/// Returns the popup so the caller can hand it to PopupStack.MoveToFront after it has been
	/// added with AddPopupToBegin.
	/// </summary>
	private GameObject ShowCoinReward(int value, Callback onCancel)
    {
        GameObject coinPopup = (GameObject) Instantiate(missionRewardCoins);
        coinPopup.GetComponent<RewardPopupController>().UpdatePopup(null, value.ToString());
        PopupStack.Instance.AddPopupToBegin(coinPopup, false, Vector3.zero);
		        
        return coinPopup;
    }
	
	/// <summary>
	/// Runs when the markers' panel changes: the map scrolls back to its start, unless
	/// RestorePanelPosition is putting it back where the player left it.
	/// </summary>
	private void ResetDragablePanelWithoutBounds()
	{
		ResetPosition resetPos = dragablePanel.GetComponent<ResetPosition>();
		if (resetPos != null && resetPos.skipOnce)
			return;
		
		dragablePanelScrollView.ResetPosition();
	}
}

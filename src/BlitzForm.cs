/*
 * Drives the blitz screen by showing either a new-game tab or a waiting tab, both filled from the
 * last GameReference handed in. OnEnable subscribes to two FrameSnapshot events, hides both tabs,
 * refreshes the avatar and may show a one-time mentor pop-up. FrameSnapshotNew and
 * FrameSnapshotBlitz store the reference and pick a tab. The m_CurrentTabObject setter keeps at
 * most one tab active. SM_Resume polls for the blitz index only while the waiting tab is showing.
 */
using UnityEngine;

public class BlitzForm : MonoBehaviour
{
	public UITexture myAvatar;
	public GUIController main;
	public GameObject tabNewGame;
	public GameObject tabWaiting;
	public UISprite myTeamWaiting;
	public UILabel labelCreateAt;
	public UILabel NewBlitzDescriptionLabel;
	public UILabel BlitzWaitingDescriptionLabel;
	public VersusIconsSwitcher versusIconsSwitcher;
	public GameObject buttonNewGame;
	public GameTypeIndicator gameTypeIndicator;
	
	/// <summary>
	/// Backing field for m_CurrentTabObject. SM_Init writes it directly after hiding both tabs
	/// itself, so the next setter call always activates the chosen tab.
	/// </summary>
	private GameObject m_CurrentTabObj;
	/// <summary>
	/// Starts as an empty reference, so UpdateTabNewGame falls back to the default timers if it
	/// runs before any snapshot arrives.
	/// </summary>
	private GameReference gameReference = new GameReference();
	
	private string WaitForOpponentLocalizedText = Wordings.WaitForOpponent;
	private string BlitzAvailableLocalizedText = Wordings.BlitzAvailableLocalized;
	private string DescriptionWaitingLocalizedText = Wordings.DescriptionWaiting;

	/// <summary>
	/// Swaps tabs in one step. Going from tabNewGame to tabWaiting deactivates tabNewGame and then
	/// activates tabWaiting. Assigning the tab already shown does nothing, and assigning null only
	/// hides the current one.
	/// </summary>
	private GameObject m_CurrentTabObject {
		get {
			return this.m_CurrentTabObj;
		}
		set {
			if (this.m_CurrentTabObj != value) {
				if (this.m_CurrentTabObj != null) {
					this.m_CurrentTabObj.SetActive(false);
				}
				this.m_CurrentTabObj = value;
				if (this.m_CurrentTabObj != null) {
					this.m_CurrentTabObj.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// The return-key event refreshes the avatar, and the pending-index event runs SM_Resume.
	/// OnDisable removes the same two pairs.
	/// </summary>
	private void OnEnable()
	{
		FrameSnapshot.Add(CrossPlatformInput.Event.OnReturnKey, OnPreferences);
		FrameSnapshot.Add(FrameSnapshot.Event.BlitzPendingIndex, SM_Resume);
		SM_Init();
		OnPreferences();
		ShowInfoMessageMentorPopup();
	}

	public void ShowInfoMessageMentorPopup()
	{
		// The flag is set and saved before the pop-up is built, so the message appears only once
		// for the stored prefs. BlitzRandomHasBeenMadePopup reads and sets the same key, so
		// whichever shows it first marks it.
		if (PlayerPrefsExt.GetInt(ExtraCardsManager.HasAnyExtraCardMentorMessageTShown) == 0)
		{
			PlayerPrefsExt.SetInt(ExtraCardsManager.HasAnyExtraCardMentorMessageTShown, 1);
			PlayerPrefsExt.Save();
			GameObject infoMessageMentorPopup = (GameObject)GameObject.Instantiate(ResourcesHelper.Load("Prefabs/Popups/InfoMessagePopup", typeof(GameObject)) as GameObject);
			
			infoMessageMentorPopup.GetComponent<InfoMessageMentor>().FillMessage(Wordings.ExtraCardMessage, "boostCardSprite", null,
				() => {
					
					PopupStack.Instance.ClosePopUp();
					// On confirm, the new-game button pulses between its size and 1.1 to draw the
					// eye.
					TweenScale tweenScale = TweenScale.Begin(buttonNewGame, 0.5f, new Vector3(1.1f, 1.1f, 1.1f));
					tweenScale.style = UITweener.Style.PingPong;
				}
				);
			infoMessageMentorPopup.GetComponent<Popup>().onCancel = () => {
				PopupStack.Instance.ClosePopUp();
			};
				
			PopupStack.Instance.AddPopUp(infoMessageMentorPopup);
			
			KontagentEventTracker.Instance.Track("in_gam_rqd", new object[] {KontagentEventTracker.OWNER_UID, string.Empty});
		}
		
	}

	public void SM_Init()
	{
		tabNewGame.SetActive(false);
		tabWaiting.SetActive(false);
		this.m_CurrentTabObj = null;
		// Also drops the saved last-bonus data each time the screen is enabled.
		PlayerPrefsExt.DeleteKey(ConstBlitz.PlayerPrefsLastBonusData);
		PlayerPrefsExt.Save();
	}
	
	private void OnDisable()
	{
		FrameSnapshot.Remove(CrossPlatformInput.Event.OnReturnKey, OnPreferences);
		FrameSnapshot.Remove(FrameSnapshot.Event.BlitzPendingIndex, SM_Resume);
	}

	public void SM_ShowNothing()
	{
		// Shows the new-game tab without refreshing its description label.
		this.m_CurrentTabObject = tabNewGame;
	}

	public void SM_ShowTabNewGame()
	{
		m_CurrentTabObject = tabNewGame;
		UpdateTabNewGame();
	}
	
	public void SM_ShowTabWaiting()
	{
		m_CurrentTabObject = tabWaiting;
		UpdateTabWaiting();
	}

	private void UpdateTabNewGame()
	{
		// With no timers, the default timers fill the text, e.g. the setup and turn defaults
		// from GameSettings.
		if (gameReference == null || gameReference.Timers == null) {
			NewBlitzDescriptionLabel.text = string.Format(Localization.Localize(BlitzAvailableLocalizedText), GameSettings.SetupBasedTimerDefault, GameSettings.TurnBasedTimerDefault);
		} else {
			NewBlitzDescriptionLabel.text = string.Format(Localization.Localize(BlitzAvailableLocalizedText), gameReference.Timers.SetupBasedTimer, gameReference.Timers.TurnBasedTimer);
		}
	}
	
	/// <summary>
	/// Requires gameReference with a team UID that TeamsConfig knows; an unknown UID would fail on
	/// icon.
	/// </summary>
	private void UpdateTabWaiting()
	{
		// Team icon, creation date, ranked icon and timeout text all come from the stored
		// gameReference.
		myTeamWaiting.spriteName = TeamsConfig.Instance.getTeamById(gameReference.team).icon;
		labelCreateAt.text = string.Format(Localization.Localize(WaitForOpponentLocalizedText), StringFormatter.GetLocalizedCompleteDateString(gameReference.ts_created));
		versusIconsSwitcher.IsRanked = gameReference.IsRanked;
		if (gameReference.Timers != null) {
			BlitzWaitingDescriptionLabel.text = string.Format(Localization.Localize(DescriptionWaitingLocalizedText), gameReference.Timers.SessionTimeout.ToString());
		} else {
			BlitzWaitingDescriptionLabel.text = string.Format(Localization.Localize(DescriptionWaitingLocalizedText), GameSettings.SessionTimeoutDefault);
		}

		// A type of 1 is passed as the first flag, together with the ranked flag.
		gameTypeIndicator.SetType(gameReference.type == 1, gameReference.IsRanked);
	}

	private void OnPreferences()
	{
		myAvatar.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		// The material is built once from the shader and then reused. Only its PColor is retinted
		// on each refresh.
		if (myAvatar.material == null) {
			Material m =  new Material(myAvatar.shader);
			m.mainTexture = myAvatar.mainTexture;
			myAvatar.material = m;
		}

		myAvatar.material.SetColor("PColor", TeamHelper.GetTeamColor(Team.TEAM_1));
	}
	
	public void FrameSnapshotNew(GameReference gameRef)
	{
		gameReference = gameRef;
		SM_ShowTabNewGame();
	}

	public void FrameSnapshotBlitz(GameReference gameRef)
	{
		gameReference = gameRef;
		// Shows the waiting tab when the session state is 0 or playerNew is 1. For example,
		// SessionState 2 with playerNew 0 shows the new-game tab.
		if (gameRef.playerUpdate.playerData.SessionState == 0 || gameRef.playerNew == 1) {
			SM_ShowTabWaiting();
		} else {
			SM_ShowTabNewGame();
		}
	}
	
	public void SM_Resume()
	{
		// Asks the server for the blitz index only while the waiting tab is active. On the
		// new-game tab the event is ignored.
		if (this.m_CurrentTabObj == this.tabWaiting) {
			NetworkController.Instance.GetBlitzIndex();
		}
	}

	public void SM_ButtonNewGame()
	{
		// Clears main.accepted before opening the setup form. SM_ButonChallenge does the same
		// before the challenge form.
		main.accepted = null;
		main.SM_ShowSetupForm();
	}
	
	public void SM_ButonChallenge()
	{
		main.accepted = null;
		main.SM_ShowChallengeForm();
	}

	public void SM_ButtonCancelBlitz()
	{
		NetworkController.Instance.CancelGame(gameReference);
	}
}

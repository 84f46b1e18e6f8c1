/*
 * Fills the pop-up shown when a blitz match is made, then switches it into an expired state.
 * OnAppear stores gameRef, sets avatars, names and texts, and shows only a centred cancel button
 * with the timer. It also wires onCancel to OnTimeOut and onChoice2 to the cancel handler.
 * OnTimeOut shows a queue button beside cancel and picks the challenge or random texts and
 * actions. If the mentor flag is unset, it leads to a mentor pop-up that opens the
 * order-challenges screen. Every handler reads the gameRef stored by OnAppear, so OnAppear must
 * run first.
 */
using UnityEngine;

public class BlitzRandomHasBeenMadePopup : MonoBehaviour
{
	private GameReference gameRef;
	public UITexture avatarMy;
	public UITexture avatarOpponent;
	public UILabel nicknameMy;
	public UILabel nicknameOpponent;
	public UILabel title;
	public UILabel description;
	public GameObject buttonQueue;
	public GameObject buttonCancel;
	public UIGrid buttonsGrid;
	public GameObject timer;
	public VersusIconsSwitcher versusIconsSwitcher;
	public UISprite timerBackground;
	public UILabel statusBlitzTestLabel;//chỉ dùng cho debug
	
	private string waitingRandomPlayer = Wordings.WaitingRandomPlayer;
	private string blitzWaitForAmount = Wordings.BlitzWaitForAmount;
	private string titleBlitzRandomExpire = Wordings.TitleBlitzRandomExpire;
	private string blitzQueueForChallenge = Wordings.BlitzQueueForChallengeNewLine;
	private string descriptionChallengeRequest = Wordings.DescriptionChallengeRequest;
	private string descriptionBlitzMatchInitExpire  = Wordings.DescriptionBlitzMatchInitExpire;
	private string titleBlitzRandom = Wordings.TitleBlitzRandom;
	private string buttonActionChallenge  = Wordings.ButtonJoinChallengeNewLine;
	private string buttonActionRandom  = Wordings.ButtonQueueForBlitzNewLine;
	
	public void OnAppear(GameReference gameRef)
	{
		this.gameRef = gameRef;
		avatarMy.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;
		if (avatarMy.material == null) {
			Material m =  new Material(avatarMy.shader);
			m.mainTexture = avatarMy.mainTexture;
			avatarMy.material = m;
		}
		avatarMy.material.SetColor("PColor", TeamHelper.GetTeamColor(Team.TEAM_1));
		timerBackground.color = TeamHelper.GetTeamColor(Team.TEAM_1);
		
		// With playerNew 0, the opponent avatar uses UID -1, the name shows the waiting text and
		// no color is set. Any other value uses the opponent's avatar, name and team color.
		if (this.gameRef.playerNew == 0) {
			avatarOpponent.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(-1).IconTexture;
		} else {
			avatarOpponent.mainTexture = AvatarsConfig.Instance.GetAvatarByUID(this.gameRef.OpponentAvatarUID).IconTexture;
		}
		if (avatarOpponent.material == null) {
			Material m =  new Material(avatarOpponent.shader);
			m.mainTexture = avatarOpponent.mainTexture;
			avatarOpponent.material = m;
		}
		
		// set color
		if (this.gameRef.playerNew != 0) {
			Color clr = TeamColorsConfig.Instance.GetTeamColorByUID(this.gameRef.OpponentTeamColor);
			// White is taken as no color found, and the team 2 main color is used instead.
			if (clr != Color.white) {
				avatarOpponent.material.SetColor("PColor", clr);
			} else {
				avatarOpponent.material.SetColor("PColor", (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color);
			}
		}
		
		nicknameOpponent.text = this.gameRef.playerNew != 0 ? this.gameRef.OpponentName : Localization.Localize(waitingRandomPlayer);
		nicknameMy.text = PlayerPrefsExt.GetString("player.username");
		title.text = Localization.Localize(titleBlitzRandom);
		// Formatted with OpponentName even when no opponent has joined yet.
		description.text = string.Format(Localization.Localize(blitzWaitForAmount), this.gameRef.OpponentName);
		
		buttonQueue.SetActive(false);
		versusIconsSwitcher.gameObject.SetActive(false);
		buttonCancel.SetActive(true);
		// The cancel button sits alone in the centre. OnTimeOut later moves it to x -200 and puts
		// the queue button at x 200.
		buttonCancel.transform.localPosition = Vector3.zero;
		timer.SetActive(true);
		
		ConfirmPopup confirmPopup = gameObject.GetComponent<ConfirmPopup>();
		confirmPopup.onCancel = OnTimeOut;
		confirmPopup.onChoice2 = OnBlitzCancelEvent;
		
		// For creator_uid 61000 only, the debug label shows gameRef.path.
		if (this.gameRef.creator_uid == 61000) {
			statusBlitzTestLabel.gameObject.SetActive(true);
			statusBlitzTestLabel.text = this.gameRef.path;
		}
	}
	
	private void OnTimeOut()
	{
		ConfirmPopup confirmPopup = gameObject.GetComponent<ConfirmPopup>();
		confirmPopup.onChoice2 = OnBlitzCancelEvent;
		
		buttonQueue.SetActive(true);
		// A non-challenge match gets the join-challenge label, and a challenge gets the
		// queue-for-blitz label.
		buttonQueue.GetComponentInChildren<UILabel>().text = !gameRef.IsChallenge ? Localization.Localize(buttonActionChallenge) : Localization.Localize(buttonActionRandom);
		versusIconsSwitcher.gameObject.SetActive(true);
		versusIconsSwitcher.IsRanked = gameRef.IsRanked;
		timer.SetActive(false);
		buttonCancel.SetActive(true);
		buttonCancel.transform.localPosition = new Vector3(-200, 0, 0);
		buttonQueue.transform.localPosition = new Vector3(200, 0, 0);
		
		// For a challenge, choice 1 re-sends the match event, and choice 2 becomes the mentor
		// pop-up while the flag is unset. For a random match, choice 1 asks for the blitz index,
		// and the mentor pop-up opens immediately while the flag is unset.
		if (this.gameRef.IsChallenge) {//challenge
			title.text = Localization.Localize(descriptionBlitzMatchInitExpire);
			description.text = Localization.Localize(descriptionChallengeRequest);
			confirmPopup.onChoice1 = OnBlitzChallengeCancelEvent;
			if (ShowTutorialBlitzOrderChallenge()) {
				confirmPopup.onChoice2 = OnBlitzCancelAllEvent;
			}
		} else {
			title.text = Localization.Localize(titleBlitzRandomExpire);
			description.text = Localization.Localize(blitzQueueForChallenge);
			confirmPopup.onChoice1 = OnBlitzQueueEvent;
			if (ShowTutorialBlitzOrderChallenge()) {
				OnBlitzCancelAllEvent();
			}
		}
	}
	
	/**
	 * first time, show popup
	 */
	public bool ShowTutorialBlitzOrderChallenge()
	{
		// Reads the same key BlitzForm sets, so this returns true only until either place has
		// shown its mentor message.
		bool condition = PlayerPrefsExt.GetInt(ExtraCardsManager.HasAnyExtraCardMentorMessageTShown) == 0;
		return condition;
	}
	
	public void OnBlitzCancelAllEvent()
	{
		// Setting the flag first makes ShowTutorialBlitzOrderChallenge return false from now on.
		// Confirm and cancel of the mentor pop-up both clear stopBubble and open the
		// order-challenges screen.
		PlayerPrefsExt.SetInt(ExtraCardsManager.HasAnyExtraCardMentorMessageTShown, 1);
		PlayerPrefsExt.Save();
		GameObject infoMessageMentorPopup = (GameObject)GameObject.Instantiate(ResourcesHelper.Load("Prefabs/Popups/InfoMessagePopup", typeof(GameObject)) as GameObject);
		
		infoMessageMentorPopup.GetComponent<InfoMessageMentor>().FillMessage(Wordings.ExtraCardMessageFriend, "friendlyChallengeSprite", null,
		                                                                     () => {
			
			ConfirmPopup confirmPopup = gameObject.GetComponent<ConfirmPopup>();
			confirmPopup.stopBubble = false;
			GUIController.Instance.SM_ShowOrderChallenges();
		}
		);
		infoMessageMentorPopup.GetComponent<Popup>().onCancel = () => {
			ConfirmPopup confirmPopup = gameObject.GetComponent<ConfirmPopup>();
			confirmPopup.stopBubble = false;
			GUIController.Instance.SM_ShowOrderChallenges();
		};
		PopupStack.Instance.AddPopUp(infoMessageMentorPopup);
	}

	public void OnBlitzQueueEvent()
	{
		NetworkController.Instance.GetBlitzIndex();
	}

	public void OnBlitzChallengeCancelEvent()
	{
		// Goes back through FrameSnapshot to BlitzMatchListener, which ignores it while its own
		// currentMatchState is set.
		FrameSnapshot.Call(FrameSnapshot.Event.BlitzMatchListener, gameRef);
	}
	
	public void OnBlitzCancelEvent()
	{
		PopupStack.Instance.ClosePopUp();
		// Closes the pop-up first, then cancels the game with SM_ShowBlitz passed as the callback.
		NetworkController.Instance.CancelGame(gameRef, GUIController.Instance.SM_ShowBlitz);
	}
}

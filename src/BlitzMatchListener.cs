/*
 * Runs as a single object that survives scene loads and reacts to blitz match events. A match
 * event stores currentMatchState and then either loads the online game or shows a confirmation
 * pop-up. An int event resolves the confirmation pop-up and opens the ActiveQueue form, and an
 * own-request event records otherRef. While currentMatchState is set, new match events are
 * ignored, so it works as a lock. The reject, expire and int handlers, or ResetCurrentMatchState,
 * release it.
 */
using UnityEngine;

public class BlitzMatchListener : MonoBehaviour
{
	private static BlitzMatchListener _instance;
	private GameReference currentMatchState;
	private GameObject confirmPopupReference;

	public AudioClip soundStartBlitz;

	private GameReference otherRef;

	public static BlitzMatchListener Instance {
		get {
			return _instance;
		}
	}
	
	private void Awake()
	{
		// Keeps the first instance. Any later copy destroys its whole game object.
		if (_instance == null) {
			_instance = this;
			DontDestroyOnLoad(gameObject);
		} else {
			Destroy(gameObject);
		}
	}

	private void OnEnable()
	{
		// The two FrameSnapshotBlitzListener overloads are told apart by the type parameter:
		// GameReference for a match and int for the result message.
		FrameSnapshot.Add<GameReference>(FrameSnapshot.Event.BlitzMatchListener, FrameSnapshotBlitzListener);
		FrameSnapshot.Add<int>(FrameSnapshot.Event.BlitzMatchExpiredListener, FrameSnapshotBlitzListener);
		FrameSnapshot.Add<GameReference>(FrameSnapshot.Event.BlitzWaitingOwnRequest, FrameSnapshotOwnRef);
	}

	private void OnDisable()
	{
		FrameSnapshot.Remove<GameReference>(FrameSnapshot.Event.BlitzMatchListener, FrameSnapshotBlitzListener);
		FrameSnapshot.Remove<int>(FrameSnapshot.Event.BlitzMatchExpiredListener, FrameSnapshotBlitzListener);
		FrameSnapshot.Remove<GameReference>(FrameSnapshot.Event.BlitzWaitingOwnRequest, FrameSnapshotOwnRef);
	}

	public GameReference GetCurrentMatchState()
	{
		return currentMatchState;
	}

	public void ResetCurrentMatchState()
	{
		this.currentMatchState = null;
	}

	private void FrameSnapshotBlitzListener(GameReference gameRef)
	{
		// While a blitz pop-up is open and an own request is known, a match with a different Id is
		// dropped.
		if ((GUIController.BlitzChallengePopup != null || GUIController.BlitzRandomPopup != null)
			&& otherRef != null && otherRef.Id != gameRef.Id 
		) {
			return;
		}

			// blitz random, nếu đang chơi game, không hiển thị popup
		if ((GameController.IsInOnlineMode() && GameController.onlineGameMode == OnlineGameMode.Blitz ) || currentMatchState != null) {//khong phải trận mới
			return;
		}
		// Stored before branching and left set unless a branch clears it, so later match events
		// are blocked until then.
		currentMatchState = gameRef;
		if (currentMatchState.matchState == 1) {
			// If the random pop-up exists with a positive Lifetime, the game loads at once and the
			// lock is released. Otherwise the top pop-up is closed and the confirmation shown, in
			// setup mode when the extra-cards screen has started setup.
			if (GUIController.BlitzRandomPopup != null && GUIController.BlitzRandomPopup.GetComponent<ConfirmPopup>().Lifetime > 0) {
				Audio.SoundManager.Instance.PlaySound(new Audio.Sound(soundStartBlitz));
				SceneLoader.LoadOnlineGame(currentMatchState);
				currentMatchState = null;
			} else {
				PopupStack.Instance.ClosePopUp();
				bool isSetup = false;
				if (GUIController.Instance.GetCurrentView().type == ViewType.ExtraCards && ExtraCardsScreen.IsStartedSetup) {
					isSetup = true;
				}
				ShowBlitzRandomHasBeenMadePopup(isSetup);
			}
		}
		else if (currentMatchState.playerNew == 2) { // challegene
			// A playerNew of 2 always gets the confirmation pop-up without setup mode.
			ShowBlitzRandomHasBeenMadePopup(false);
		}
		else if (PopupStack.CurrentPopupType == PopupIdentifier.PopupType.BlitzSearchOpponent)
		{
			// Loads directly only when the search-opponent pop-up is on top. In any other case
			// currentMatchState stays set and no UI appears.
			SceneLoader.LoadOnlineGame(currentMatchState);
			currentMatchState = null;
		}
	}

	private void FrameSnapshotOwnRef(GameReference gameRef)
	{
		otherRef = gameRef;
	}

	public void ShowBlitzRandomHasBeenMadePopup(bool isSetup)
	{
		// No pop-up is shown during an online game or while the shop view is on top.
		if (GameController.Instance != null && GameController.IsInOnlineMode() && GameController.onlineGameMode != OnlineGameMode.None) {
			return;
		}

		if (GlobalController.Instance.viewPath.Peek().type == ViewType.Shop) {
			return;
		}
		
		PlayerPrefsExt.DeleteKey(ConstBlitz.PlayerPrefsLastBonusData);
		PlayerPrefsExt.Save();
		
		// Countdown in the match's own session timeout, or the default when it has no timers.
		int countDown = currentMatchState.Timers == null ? GameSettings.SessionTimeoutDefault : currentMatchState.Timers.SessionTimeout;
		
		confirmPopupReference = (GameObject)GameObject.Instantiate(ResourcesHelper.Load("Prefabs/Popups/BlitzConfirmationPopup", typeof(GameObject)) as GameObject);
		confirmPopupReference.GetComponentInChildren<BlitzConfirmationPopup>().ShowFor(currentMatchState);

		ConfirmPopup confirmPopup = confirmPopupReference.GetComponent<ConfirmPopup>();
		// Cancel on a matchState 1 match goes through the expire handler, which cancels by Id.
		// Other matches use the reject handler. Timeout always expires, and choice 1 always runs
		// the request handler.
		if (currentMatchState.matchState == 1) {
			confirmPopup.onCancel = OnBlitzMatchExpiredEvent;
		} else {
			confirmPopup.onCancel = OnBlitzRandomMatchRejectedEvent;
		}
		confirmPopup.onTimeOut = OnBlitzMatchExpiredEvent;
		confirmPopup.onChoice1 = OnBlitzChallegeRequestEvent;
		confirmPopup.Lifetime = countDown;
		confirmPopup.stopBubble = true;
		PopupStack.Instance.AddPopUp(confirmPopupReference);
	}

	private void OnBlitzChallegeRequestEvent()
	{
		if (currentMatchState == null)
		{
			return;
		}
		
		// playerNew 2 only raises the accepted flag. Otherwise the game loads under the same
		// condition BlitzForm uses for its new-game tab. Neither path clears currentMatchState.
		if (currentMatchState.playerNew == 2)
		{
			GUIController.acceptedBlitzMatch = true;//request accepted
		}
		else if (currentMatchState.playerUpdate.playerData.SessionState != 0 && currentMatchState.playerNew != 1)
		{
			GameController.gameMode = GameMode.Online;
			SceneLoader.LoadOnlineGame(currentMatchState);
		}
	}

	private void OnBlitzRandomMatchRejectedEvent()
	{
		PopupStack.Instance.ClosePopUp();
		// A challenge is cancelled with the whole reference. Anything else is cancelled by Id, and
		// finishes initial setup if the extra-cards setup had started.
		if (currentMatchState != null && currentMatchState.playerNew == 2)
		{
			NetworkController.Instance.CancelGame(currentMatchState);
		}
		else
		{
			NetworkController.Instance.CancelGame(currentMatchState.Id);
			
			if (GUIController.Instance.GetCurrentView().type == ViewType.ExtraCards && ExtraCardsScreen.IsStartedSetup) {
				FrameSnapshot.Call(FrameSnapshot.Event.RequestInitialSetupFinished);
			}
		}

		// Clearing both fields lets the next match event pass the guards.
		currentMatchState = null;
		otherRef = null;
	}

	private void OnBlitzMatchExpiredEvent ()
	{
		// Only a matchState 1 match is cancelled on the server, but the state is cleared in every
		// case.
		if (currentMatchState != null && currentMatchState.matchState == 1)
		{
			NetworkController.Instance.CancelGame(currentMatchState.Id);
		}

		currentMatchState = null;
		otherRef = null;
	}

	private void FrameSnapshotBlitzListener(int msg)
	{
		if (msg == 0 && currentMatchState != null && currentMatchState.playerNew == 2)//yes
		{
			if (confirmPopupReference != null)
			{
				// onCancel is cleared before SM_Choice1 runs onChoice1, so closing the pop-up does
				// not also run the reject path.
				confirmPopupReference.GetComponent<ConfirmPopup>().onCancel = null;
				// Runs the pop-up's own choice-1 handler and then opens the ActiveQueue form.
				confirmPopupReference.SendMessage("SM_Choice1");
				
				PopupStack.Instance.ShowForm("ActiveQueue");
			}
			else//khi popup dc hiển thị sau khi thoát app(save/load system)
			{
				// With no confirmation pop-up present, cancelling ActiveQueue closes it and
				// signals that initial setup finished.
				PopupStack.Instance.ShowForm("ActiveQueue");
				
				Popup currPopup = PopupStack.CurrentPopup.GetComponent<Popup>();
				currPopup.onCancel = new Callback(()=>{
					PopupStack.Instance.ClosePopUp();
					FrameSnapshot.Call(FrameSnapshot.Event.RequestInitialSetupFinished);
				});
			}

			currentMatchState = null;
		}
		else if (msg == -1)//hết giờ or no from popup
		{
			// The pop-up closes the same way as for a yes. ActiveQueue then opens in every case.
			if (confirmPopupReference != null)
			{
				confirmPopupReference.GetComponent<ConfirmPopup>().onCancel = null;
				confirmPopupReference.SendMessage("SM_Choice1");
			}

			PopupStack.Instance.ShowForm("ActiveQueue");
			
			Popup currPopup = PopupStack.CurrentPopup.GetComponent<Popup>();
			currPopup.onCancel = new Callback(()=>{
				PopupStack.Instance.ClosePopUp();
				FrameSnapshot.Call(FrameSnapshot.Event.RequestInitialSetupFinished);
			});

			currentMatchState = null;
		}

		// otherRef is cleared for any message. Values other than 0 and -1 leave currentMatchState
		// untouched.
		otherRef = null;
	}
}

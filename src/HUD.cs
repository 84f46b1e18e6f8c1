/*
 * Drives the in-game overlay for one match: team names, health bars and avatars, the player's hand
 * slots and extra-card carousel, the submit button and its hint bubble, the blitz clocks and
 * taunts, the turn-change animations and most popups. Awake stores a static instance, and the
 * static entry points and ActivateCardInfo return early while it is null. OnEnable subscribes
 * handlers to game events, which push state changes into redraw methods. Update polls
 * GameController each frame to pick the submit toggle sprite. Turn-change animations run as a
 * static queue of steps, each given the name "SM_NextTurn" and calling it back when its tween
 * ends, so the steps run one after another.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using UnityEngine;
using Audio;

public class HUD : MonoBehaviour
{
	/// <summary>
	/// Lifetime of the submit-victory confirm popup made in IM_ShowSubmitVictoryPopup; when it runs
	/// out, onTimeOut ends the turn the same way as the first choice does.
	/// </summary>
	public const int submitVictoryLifetime = 6;

	public int maxUndoCount = 6;
	public int minCountCardWhenDeckNotEmpty = 3;
	public GameObject cardsPanel;
	public Vector3 cardOffset;
	
	public UILabel team1Label;
	public UILabel team2Label;
	public UITexture avatar1;
	public UITexture avatar2;
	public UISlider team1HealthBar;
	public UISlider team2HealthBar;
	public Indicator indicator1;
	public Indicator indicator2;

	public SlidingPopup pausePopup;
	public GameObject undoButton;
	
	public UILabel cardsCounterLabel;
	public GameObject cardBack;
	public GameObject[] slots;
	public GameObject deck;
	public GameObject slotsObject;
	/// <summary>
	/// Pool of hand slots not held by a live hand card. UpdateAllSlots rebuilds it from slots minus
	/// the slots of alive hand cards, and GetSlot hands out entries from the front.
	/// </summary>
	private BetterList<GameObject> allSlots = new BetterList<GameObject>();
	
	public GameObject popupBasePrefab;
	public GameObject contentPrefab;
	public UIButton buttonSubmit;
	
	/// <summary>
	/// Set in Awake and cleared in OnDestroy; the static methods below check it before touching the
	/// scene.
	/// </summary>
	private static HUD instance = null;
	
	public static HUD Instance {
		get{ return instance; }
	}
	
	public bool IsExtraPanelActivated {
		get {
			return isExtraPanelOpened;
		}
	}
	
	public GameObject playerLabel;
	/// <summary>
	/// Team splash made by SM_StartSplash on non-standalone platforms; SM_NextTurn destroys it
	/// before it runs the next queued step.
	/// </summary>
	private GameObject roundSplash;
	public GameObject cardSwappedPopupPrefab;
	public GameObject cardExtraUsingPopupPrefab;
	public GameObject skipPopup;
	public GameObject yourTurnSplash;
	/// <summary>
	/// Lets DestroyYourTurnSplash run its fade and listener removal only after ShowYourTurnSplash
	/// has run.
	/// </summary>
	private bool isYourTurnSplashShowed = false;
	
	/// <summary>
	/// Controller of the most recent swapped or extra-use popup; each of the two close handlers
	/// fades whichever of them was opened last.
	/// </summary>
	private CardSwappedController cardSwappedController;
	
	public AudioClip cardDealSound;
	public AudioClip gongSound;
	public AudioClip timerSound;
	public AudioClip timerBeepSound;
	public AudioClip buttonGeneral;
	/// <summary>
	/// Looping tick sound started by OnTurnTimerDidChange. A non-null value means it is already
	/// playing, so it is not started a second time. Pausing the blitz timer destroys it, and so
	/// does Update when the submit button falls to the disabled state.
	/// </summary>
	private GameObject timerNowSoundObject;

	public GameObject BlackScreen;
	public GameObject speechBoard;
	public GameObject undoPointer;
	public GameObject helpPointer;
	public GameObject submitPointer;
	public GameObject attackButtonPointer;
	public GameObject switcherPointer;
	public GameObject trophiesPopup;
	public GameObject gameoverPopup;
	public GameObject oneTrophyPopup;

	public GameObject gameStateLabel;
	public GameObject team1HelthPointer;
	public GameObject team2HelthPointer;
	
	public GameObject submitContainer;
	public UILabel replayLabel;
	
	public Carousel carousel;
	public GameObject extraCardPrefab;

	public UILabel extraCardBlocker;
	
	public GameObject chatButton;
	public GameObject helpButton;

	public UISprite reinforcment1Button;
	public UISprite reinforcment2Button;
	
	public TextAsset spyglassReinforsmentHelp;
	public TextAsset userReinforsmentHelp;
	public GameObject confirmRevers;
	
	/// <summary>
	/// Y target of the last AnimateSlotsIn tween. If that tween is still running when
	/// AnimateSlotsIn is called again, the slots snap to this value before the tween is stopped.
	/// </summary>
	private float lastSlotsPositionY;
	/// <summary>
	/// While true, Update skips its "skip" branch. SM_NextTurn clears it when it destroys a splash,
	/// and ShowSplashAndContinue clears it after the standalone splash.
	/// </summary>
	public bool IgnoreSkip = false;
	
	/// <summary>
	/// Set by SM_ShowExtraPanel and cleared by SM_HideExtraPanel. While it is set, HideOwnPanels
	/// and ShowOwnPanels leave the hand slots alone and keep the carousel raised, and
	/// SetActiveExtraSlots places cards without the deal animation.
	/// </summary>
	private bool isExtraPanelOpened = false;
	
	public DecksSwitcher switcher;
	
	public GameObject switcherButton;
	
	private PreferencesResponse currect_opponent_data;
	/// <summary>
	/// Setting this also sets the two connection indicators. The local player's indicator gets 0,
	/// and the opponent's gets 1 only when platformId is 2. The opponent's indicator is indicator2
	/// when this client started the online game, otherwise indicator1. Example: initiator,
	/// platformId 2 → indicator1 = 0, indicator2 = 1.
	/// </summary>
	public PreferencesResponse CurrentOpponentData {
		get
		{
			return currect_opponent_data;
		}
		set
		{
			currect_opponent_data = value;
			if(NetworkController.Instance.currentGame != null && NetworkController.Instance.currentGame.isInitiator)
			{
				indicator1.LablelValue = 0;
				indicator2.LablelValue = (currect_opponent_data.platformId != 2 ? 0 : 1);
			}
			else
			{
				indicator2.LablelValue = 0;
				indicator1.LablelValue = (currect_opponent_data.platformId != 2 ? 0 : 1);
			}
		}
	}

	public UILabel labelBlitzTimer;
	public GameObject TimerLeft;
	public GameObject TimerRight;
	public GameObject ClockLeft;
	public GameObject ClockRight;
	public UISprite currentTeamColorSprite;
	public VersusIconsSwitcher versusIconsSwitcher;
	public GameObject SpinnerWaitingBlitz;

	public GameObject victoryScreen;
	public GameObject victoryScreenChallenges;
	
	public SlidingPopupForStack slidingPopup;

	public GameObject ReplayCameraSprite;

	public GameObject inGameCameraObj;

	public GameObject newVersionAvailablePopup;
	private GameObject newVersionPopupInstance;

	/// <summary>
	/// Resting y of slotsObject, read in Start. The hide tweens send the hand to positionYSlots -
	/// 200 and the show tweens bring it back here.
	/// </summary>
	private float positionYSlots;
	/// <summary>
	/// Resting local y of the carousel panel (the carousel's grandparent), read in Start.
	/// HideOwnPanels drops the panel 500 below this value.
	/// </summary>
	private float carouselPanelPositionY;
	/// <summary>
	/// Time of the last submit click, used by the 0.25 s guard in SM_SubmitTurn.
	/// </summary>
	private float lastSubmitClickTime;

	#region New cards HUD

	public GameObject opponentHandBlitz;
	public GameObject cardBackPrefab;
	public DecksSwitcher opponentDecksSwitcher;

	public GameObject opponentExtraCardsPanel;
	public AudioClip opponentSelectCardSound;
	public AudioClip opponentDeselectCardSound;
	public AudioClip opponentUseCardSound;

	/// <summary>
	/// Opponent extra panel is opened.
	/// </summary>
	bool openedOpponentExtraPanel = false;

	/// <summary>
	/// Opponent hand is shown.
	/// </summary>
	bool opponentHandShown = false;

	/// <summary>
	/// Texture loaded in Awake for the tutorial speech board; OnDestroy unloads it.
	/// </summary>
	Texture cardBackTexture;

	/// <summary>
	/// Slot transforms of the opponent's blitz hand, in the child order of opponentHandBlitz.
	/// RedrawOpponentHand reads indices 0 to 5 and fills them from the right.
	/// </summary>
	private List<Transform> opponentCardSlots = new List<Transform>();
	/// <summary>
	/// Index in opponentCardSlots of the opponent card that is currently raised, or -1 when none is
	/// raised.
	/// </summary>
	int showedCardIndex = -1;
	/// <summary>
	/// Hand positions queued by IM_OpponentSelectExtraCardInPosition. IM_OpponentCarousel_ShowExtra
	/// reveals the head of the queue before falling back to a random card, and
	/// HideOpponentDecksSwitcher empties the queue.
	/// </summary>
	Queue<int> showCardQueue = new Queue<int>();

	/// <summary>
	/// Every extra-card prefab instance made by CreateExtraCards or RedrawExtraCards is appended
	/// here.
	/// </summary>
	private BetterList<GameObject> extraCardSlots = new BetterList<GameObject>();

	public Carousel opponentExtraCarousel;
	#endregion
	/// <summary>
	/// Taps on a team label within the current 0.25 s window. IM_ShowTeam1Info and IM_ShowTeam2Info
	/// read it and reset it to 0; a value above 1 counts as a double tap.
	/// </summary>
	public int clicked;

	/// <summary>
	/// Set by BlitzDidSwitch. It keeps the waiting spinner hidden and stops ClockDeckHandle from
	/// overwriting the opponent's timer with "thinking".
	/// </summary>
	private bool isBlitzSwitched = false;
	/// <summary>
	/// When true, ClockDeckHandle leaves the opponent's timer text alone; the player's own-turn
	/// branch sets it back to false.
	/// </summary>
	private bool musicOutTimerHandle = false;
	private bool ExitConfirmPopupOpened = false;
	/// <summary>
	/// Remaining turn seconds at or below which the looping tick starts. The same value is passed
	/// to SoundManager.PlaySound alongside the looping sound.
	/// </summary>
	private int timerSoundTime = 11;
	/// <summary>
	/// Last taunt number shown, so IM_ShowRandomTaunt never picks the same one twice in a row.
	/// </summary>
	private int lastRandPhraseNumber = -1;

	/// <summary>
	/// Steps of the current turn-change animation. Each step takes the name of the method to call
	/// when it finishes. IM_Start* clear and fill the queue, and SM_NextTurn drains it one step at
	/// a time.
	/// </summary>
	private static Queue<Callback<string>> queue = new Queue<Callback<string>>();

    #region mono

	/// <summary>
	/// Runs before Start. It must set instance and jitter the slots before any event handler can
	/// use them. It also sets up tutorial art and collects the opponent's hand slots so that
	/// RedrawOpponentHand can index them.
	/// </summary>
	void Awake()
	{
		team1HelthPointer.SetActive(false);
		team2HelthPointer.SetActive(false);

		instance = this;
		// Each slot is moved up 5 to 9 units and turned -3 to 2 degrees, because the integer
		// Random.Range excludes its upper bound.
		randomStartPosSlots();
		BlackScreen.SetActive(false);
		
		if(pausePopup != null)
		{
			// The game stays paused from the moment the pause popup starts opening until it has
			// fully closed.
			pausePopup.Opening = () => { GameController.Instance.IsPause = true; };
			pausePopup.Closed = () => { GameController.Instance.IsPause = false; };
		}
		
		SM_HideUndoPointer();
		SM_HideHelpPointer();
		SM_HideSubmitPointer();
		
		if(GameController.gameMode == GameMode.Tutorial)
		{
			UITexture t = speechBoard.GetComponentInChildren<UITexture>();
			Challenge c = ChallengesConfigCacheManager.Instance.GetChallengeByUID(GameController.MapUID);
			// Uses the arrow guide image when no challenge matches MapUID or the challenge names
			// no card-back path. The texture is kept in cardBackTexture so that OnDestroy can
			// unload it.
			cardBackTexture = ResourcesHelper.Load(((c == null) || String.IsNullOrEmpty(c.cardBackTexturePath)) ? "images/guide_arrows" : c.cardBackTexturePath, typeof(Texture)) as Texture;
			t.mainTexture = cardBackTexture;
			// The board texture is resized to the loaded image's pixel size.
			t.height = cardBackTexture.height;
			t.width = cardBackTexture.width;
		}

		if(inGameCameraObj == null) {
			// When no camera is set in the inspector, the in-game camera falls back to the camera
			// that renders layer 0.
			inGameCameraObj = NGUITools.FindCameraForLayer(0).gameObject;
		}

		if(opponentHandBlitz != null) {
			// Child order decides the slot index, so the order of opponentHandBlitz's children in
			// the scene matters.
			for(int i = 0; i < opponentHandBlitz.transform.childCount; i++) {
				opponentCardSlots.Add(opponentHandBlitz.transform.GetChild(i));
			}
		}
	}

	/// <summary>
	/// Loads the card art for both decks, tints the team-colour sprite, hides the blitz clocks and
	/// records the resting positions that later tweens return to. Online games also ask for
	/// preferences; the opponent's preferences come back through SetOpponentData.
	/// </summary>
	void Start()
	{
		switcher.ReloadCardImages(TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.OwnTeam)));
		opponentDecksSwitcher.ReloadCardImages(TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.OpponentsTeam)));
		currentTeamColorSprite.color = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);

		// Starts with both blitz timers faded out and the timer label parked above the screen.
		BlitzIndicatorsFalseSwitching(false, false);
		
		// These two values must be read before any hide tween moves the objects, since every show
		// tween returns to them.
		positionYSlots = slotsObject.transform.localPosition.y;
		carouselPanelPositionY = carousel.transform.parent.parent.localPosition.y;

		if(GameController.IsInOnlineMode())
		{
			NetworkController.Instance.UpdatePreferences();
			NetworkController.Instance.RequestOpponentPreferences(null);
		}

		// The spyglass/reinforcement buttons are shown only outside challenge and tutorial games.
		if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
		{
			SetReinforcmentType(false);
		}
		else
		{
			SetReinforcmentType(true);
		}
	}

	void OnEnable()
	{
		// Registrations here are mirrored in OnDisable with the same event name and handler. When
		// adding an event, add its removal there too so the two lists stay paired.
		ar.AddListener(GameEvents.SM_ReinforcementsDidAvailabelChange.ToString(), OnReinforcementsDidAvailableChange);
		ar.AddListener(GameEvents.SM_HideRandomStartCards.ToString(), SM_HideRandomStartCards);
		ar.AddListener(GameEvents.SM_OffensiveDeckInfoDidChange.ToString(), OnOffensiveDeckInfoDidChange);
		ar.AddTypedListener<Card,Tile>(GameEvents.SM_CardStatusChanged.ToString(), SetActiveSwitcherAndExtraPanel);
		ar.AddListener(GameEvents.SM_SetBoardContent.ToString(), SM_SetBoardContent);
		ar.AddListener(GameEvents.SM_DestroyBoardContent.ToString(), SM_DestroyBoardContent);
		ar.AddListener(GameEvents.SM_CallPopup.ToString(), SM_CallPopup);
		ar.AddTypedListener<BaseUnit>(GameEvents.SM_ShowUnit.ToString(), SetTeamInfo);
		ar.AddListener(GameEvents.SM_RefreshGameState.ToString(), SM_RefreshGameState);
		ar.AddListener(GameEvents.SM_SwapCardIsAvailableDidChange.ToString(), RescheduleSwitcherDeckChange);
		ar.AddTypedListener<GameSubmitState.SubmitStatus>(GameEvents.SM_GameSubmitStateDidChange.ToString(), OnGameSubmitStateDidChange);
		ar.AddTypedListener<GameState>(GameEvents.SM_GameStateDidChange.ToString(), OnGameStateDidChange);
		ar.AddListener(GameEvents.SM_ShowUnitInfo.ToString(), SM_ShowSelectedInfo);
		ar.AddListener(GameEvents.SM_ShowRevertConfirm.ToString(), ShowRevertConfirm);
		ar.AddListener(GameEvents.SM_Surrender.ToString(), Surrender);
		ar.AddListener(GameEvents.SM_RemoveOldDraft.ToString(), SM_RemoveOldDraft);
		ar.AddListener(GameEvents.SM_StepDraft.ToString(), SM_StepDraft);
		ar.AddTypedListener<Callback>(GameEvents.SM_ShowTrophiesPopup.ToString(), OnShowTrophiesPopup);
		ar.AddTypedListener<Callback>(GameEvents.IM_ShowVictoryScreen.ToString(), OnShowVictoryScreen);
		ar.AddListener(GameEvents.SM_ShowGameStateLabel.ToString(), SM_ShowGameStateLabel);
		ar.AddListener(GameEvents.SM_HideGameOverMessage.ToString(), SM_HideGameStateLabel);
		ar.AddTypedListener<GameResponse>(GameEvents.SM_ShowGameOverMessage.ToString(), OnShowGameOverMessage);
		ar.AddListener(GameEvents.SM_Exit.ToString(), SM_Exit);
		ar.AddListener(GameEvents.SM_ShowExtraPanel.ToString(), SM_ShowExtraPanel);
		ar.AddListener(GameEvents.SM_HideExtraPanel.ToString(), SM_HideExtraPanel);
		ar.AddTypedListener<PreferencesResponse>(GameEvents.SM_OpponentPreferencesDidLoad.ToString(), SetOpponentData);
		ar.AddTypedListener<int>(GameEvents.IM_TurnTimerDidChange.ToString(), OnTurnTimerDidChange);
		ar.AddListener(GameEvents.SM_HideYourTurnSplash.ToString(), OnHideYourTurnSplash);
		ar.AddListener(GameEvents.SM_BlitzStart.ToString(), PlayBlitzTimerSound);
		ar.AddListener(GameEvents.SM_StopTurnTimer.ToString(), HideBlitzIndicators);
		ar.AddTypedListener<bool>(GameEvents.SM_PauseBlitzTimer.ToString(), OnPauseBlitzTimerDidChange);
		ar.AddListener(GameEvents.SM_ForceBlitzSwitch.ToString(), BlitzDidSwitch);
		ar.AddTypedListener<int>(GameEvents.IM_AppMinimized.ToString(), OnAppMinimized);
		ar.AddListener(GameEvents.IM_ShowRandomTaunt.ToString(), StartRandomTaunts);
		ar.AddListener(GameEvents.IM_HideRandomTaunt.ToString(), StopRandomTaunts);
		ar.AddListener(GameEvents.SM_NewVersionAvailable.ToString(), ShowNewVersionPopup);
		ar.AddTypedListener<PreferencesResponse[]>(GameEvents.SM_ApplicationPreferencesWasCashed.ToString(), OnPreferencesCashed);
		ar.AddTypedListener<int>(GameEvents.IM_OpponentSelectExtraCard.ToString(), OpponentSelectCard);
		ar.AddTypedListener<float>(GameEvents.IM_OpponentCarousel_ScrollTo.ToString(), OnScrollOpponentCarousel);
		ar.AddListener(GameEvents.IM_OpponentSwitcher_ShowDecks.ToString(), OnShowOpponentDecks);
		ar.AddListener(GameEvents.IM_OpponentSwitcher_HideDecks.ToString(), OnHideOpponentDecks);
		ar.AddTypedListener<int>(GameEvents.IM_OpponentDeselectExtraCard.ToString(), OpponentDeselectCard);
		ar.AddTypedListener<int>(GameEvents.IM_OpponentSelectExtraCardInPosition.ToString(), OnOpponentSelectExtraCardInPosition);
		ar.AddTypedListener<int>(GameEvents.IM_OpponentDeselectExtraCardInPosition.ToString(), OnOpponentSelectExtraCardInPosition);
		ar.AddListener(GameEvents.IM_OpponentCarousel_Refresh.ToString(), OnRefreshOpponentCarousel);
		ar.AddListener(GameEvents.IM_OpponentCarousel_OnRightButtonClicked.ToString(), IM_OpponentCarousel_OnRightButtonClicked);
		ar.AddListener(GameEvents.IM_OpponentCarousel_OnLeftButtonClicked.ToString(), IM_OpponentCarousel_OnLeftButtonClicked);
		ar.AddListener(GameEvents.IM_OpponentCarousel_OnLeftButtonRelesed.ToString(), IM_OpponentCarousel_OnLeftButtonRelesed);
		ar.AddListener(GameEvents.IM_OpponentCarousel_OnRightButtonRelesed.ToString(), IM_OpponentCarousel_OnRightButtonRelesed);
		ar.AddListener(GameEvents.IM_OpponentCarousel_ShowExtra.ToString(), IM_OpponentCarousel_ShowExtra);
		ar.AddListener(GameEvents.IM_OpponentUseCard.ToString(), IM_OpponentUseCard);

		// The player label, speech board and game-state label start hidden every time the HUD is
		// enabled; their show methods bring them back.
		playerLabel.SetActive(false);
		speechBoard.SetActive(false);
		gameStateLabel.SetActive(false);
	}
	
	void OnDisable()
	{
		ar.RemoveListener(GameEvents.SM_ReinforcementsDidAvailabelChange.ToString(), OnReinforcementsDidAvailableChange);
		ar.RemoveListener(GameEvents.SM_HideRandomStartCards.ToString(), SM_HideRandomStartCards);
		ar.RemoveTypedListener<Card,Tile>(GameEvents.SM_CardStatusChanged.ToString(), SetActiveSwitcherAndExtraPanel);
		ar.RemoveListener(GameEvents.SM_SetBoardContent.ToString(), SM_SetBoardContent);
		ar.RemoveListener(GameEvents.SM_DestroyBoardContent.ToString(), SM_DestroyBoardContent);
		ar.RemoveListener(GameEvents.SM_OffensiveDeckInfoDidChange.ToString(), OnOffensiveDeckInfoDidChange);
		ar.RemoveListener(GameEvents.SM_CallPopup.ToString(), SM_CallPopup);
		ar.RemoveTypedListener<BaseUnit>(GameEvents.SM_ShowUnit.ToString(), SetTeamInfo);
		ar.RemoveListener(GameEvents.SM_RefreshGameState.ToString(), SM_RefreshGameState);
		ar.RemoveListener(GameEvents.SM_SwapCardIsAvailableDidChange.ToString(), RescheduleSwitcherDeckChange);
		ar.RemoveTypedListener<GameSubmitState.SubmitStatus>(GameEvents.SM_GameSubmitStateDidChange.ToString(), OnGameSubmitStateDidChange);
		ar.RemoveTypedListener<GameState>(GameEvents.SM_GameStateDidChange.ToString(), OnGameStateDidChange);
		ar.RemoveListener(GameEvents.SM_ShowUnitInfo.ToString(), SM_ShowSelectedInfo);
		ar.RemoveListener(GameEvents.SM_ShowRevertConfirm.ToString(), ShowRevertConfirm);
		ar.RemoveListener(GameEvents.SM_Surrender.ToString(), Surrender);
		ar.RemoveListener(GameEvents.SM_RemoveOldDraft.ToString(), SM_RemoveOldDraft);
		ar.RemoveListener(GameEvents.SM_StepDraft.ToString(), SM_StepDraft);
		ar.RemoveTypedListener<Callback>(GameEvents.SM_ShowTrophiesPopup.ToString(), OnShowTrophiesPopup);
		ar.RemoveTypedListener<Callback>(GameEvents.IM_ShowVictoryScreen.ToString(), OnShowVictoryScreen);
		ar.RemoveListener(GameEvents.SM_ShowGameStateLabel.ToString(), SM_ShowGameStateLabel);
		ar.RemoveListener(GameEvents.SM_HideGameOverMessage.ToString(), SM_HideGameStateLabel);
		ar.RemoveTypedListener<GameResponse>(GameEvents.SM_ShowGameOverMessage.ToString(), OnShowGameOverMessage);
		ar.RemoveListener(GameEvents.SM_Exit.ToString(), SM_Exit);
		ar.RemoveListener(GameEvents.SM_ShowExtraPanel.ToString(), SM_ShowExtraPanel);
		ar.RemoveListener(GameEvents.SM_HideExtraPanel.ToString(), SM_HideExtraPanel);
		ar.RemoveTypedListener<PreferencesResponse>(GameEvents.SM_OpponentPreferencesDidLoad.ToString(), SetOpponentData);
		ar.RemoveTypedListener<int>(GameEvents.IM_TurnTimerDidChange.ToString(), OnTurnTimerDidChange);
		ar.RemoveListener(GameEvents.SM_HideYourTurnSplash.ToString(), OnHideYourTurnSplash);
		ar.RemoveListener(GameEvents.SM_BlitzStart.ToString(), PlayBlitzTimerSound);
		ar.RemoveListener(GameEvents.SM_StopTurnTimer.ToString(), HideBlitzIndicators);
		ar.RemoveTypedListener<bool>(GameEvents.SM_PauseBlitzTimer.ToString(), OnPauseBlitzTimerDidChange);
		ar.RemoveListener(GameEvents.SM_ForceBlitzSwitch.ToString(), BlitzDidSwitch);
		ar.RemoveTypedListener<int>(GameEvents.IM_AppMinimized.ToString(), OnAppMinimized);
		ar.RemoveListener(GameEvents.IM_ShowRandomTaunt.ToString(), StartRandomTaunts);
		ar.RemoveListener(GameEvents.IM_HideRandomTaunt.ToString(), StopRandomTaunts);
		ar.RemoveListener(GameEvents.SM_NewVersionAvailable.ToString(), ShowNewVersionPopup);
		ar.RemoveTypedListener<PreferencesResponse[]>(GameEvents.SM_ApplicationPreferencesWasCashed.ToString(), OnPreferencesCashed);
		ar.RemoveTypedListener<int>(GameEvents.IM_OpponentSelectExtraCard.ToString(), OpponentSelectCard);
		ar.RemoveTypedListener<float>(GameEvents.IM_OpponentCarousel_ScrollTo.ToString(), OnScrollOpponentCarousel);
		ar.RemoveListener(GameEvents.IM_OpponentSwitcher_ShowDecks.ToString(), OnShowOpponentDecks);
		ar.RemoveListener(GameEvents.IM_OpponentSwitcher_HideDecks.ToString(), OnHideOpponentDecks);
		ar.RemoveTypedListener<int>(GameEvents.IM_OpponentDeselectExtraCard.ToString(), OpponentDeselectCard);
		ar.RemoveTypedListener<int>(GameEvents.IM_OpponentSelectExtraCardInPosition.ToString(), OnOpponentSelectExtraCardInPosition);
		ar.RemoveTypedListener<int>(GameEvents.IM_OpponentDeselectExtraCardInPosition.ToString(), OnOpponentSelectExtraCardInPosition);
		ar.RemoveListener(GameEvents.IM_OpponentCarousel_Refresh.ToString(), OnRefreshOpponentCarousel);
		ar.RemoveListener(GameEvents.IM_OpponentCarousel_OnRightButtonClicked.ToString(), IM_OpponentCarousel_OnRightButtonClicked);
		ar.RemoveListener(GameEvents.IM_OpponentCarousel_OnLeftButtonClicked.ToString(), IM_OpponentCarousel_OnLeftButtonClicked);
		ar.RemoveListener(GameEvents.IM_OpponentCarousel_OnLeftButtonRelesed.ToString(), IM_OpponentCarousel_OnLeftButtonRelesed);
		ar.RemoveListener(GameEvents.IM_OpponentCarousel_OnRightButtonRelesed.ToString(), IM_OpponentCarousel_OnRightButtonRelesed);
		ar.RemoveListener(GameEvents.IM_OpponentCarousel_ShowExtra.ToString(), IM_OpponentCarousel_ShowExtra);
		ar.RemoveListener(GameEvents.IM_OpponentUseCard.ToString(), IM_OpponentUseCard);

		// Stops the submit-button pulse and resets its scale so a disabled HUD is not left
		// half-scaled.
		UnRescheduleReinforsment();
	}
	
	void OnDestroy()
	{
		// Releases the textures this HUD loaded itself.
		ResourcesHelper.Unload(cardBackTexture);
		ResourcesHelper.Unload(TutorialasChallengesPopup.texture);

		// inputLocked is static and outlives this object, so it is cleared here to keep the next
		// match from starting locked.
		inputLocked = false;
		instance = null;
	}

	#endregion

	/// <summary>
	/// Queues the steps shown when the opponent's turn begins: slide the player's panels away, show
	/// the round splash (versus modes only), then raise the popup naming whose turn it is. The flag
	/// read by IsReplayAnimationPlaying stays true until the queue is empty.
	/// </summary>
	public static void IM_StartOpponentTurnAnimation()
	{
		if(instance == null) {
			return;
		}

		SetReplayAnimationPlaying(true);

		// Any steps left over from an interrupted sequence are dropped before the new ones are
		// queued.
		queue.Clear();
		queue.Enqueue(instance.HideOwnPanels);
		if(GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
		{
			queue.Enqueue(instance.SM_StartSplash);
		}
		queue.Enqueue(instance.SM_AddPopup);

		// Starts the chain; each step calls SM_NextTurn again when its tween finishes.
		instance.SM_NextTurn();
	}
	
	/// <summary>
	/// Queues the steps shown when the player's turn begins. They lower the player label, run
	/// SM_ReadResidue, and then, in blitz only, hide the opponent's panels. The round splash is
	/// added only during a real-time replay in which no switch token has been used yet.
	/// ShowOwnPanels always comes last.
	/// </summary>
	public static void IM_StartOwnTurnAnimation()
	{
		if(instance == null) {
			return;
		}
		
		SetReplayAnimationPlaying(true);

		queue.Clear();
		queue.Enqueue(instance.SM_ClosePopup);
		queue.Enqueue(instance.SM_ReadResidue);
		if(GameController.IsInOnlineMode() && GameController.onlineGameMode == OnlineGameMode.Blitz)
		{
			queue.Enqueue(instance.HideOpponentPanels);
			if(NetworkController.Instance.currentGame.switchTokenUsedInReplayPart == 0 && GameController.Instance.IsRealTimeReplaying)
			{
				queue.Enqueue(instance.SM_StartSplash);
			}
		}
		queue.Enqueue(instance.ShowOwnPanels);
		
		instance.SM_NextTurn();
	}

	/// <summary>
	/// In blitz the queue holds only the round splash. In every other mode the queue stays empty,
	/// so SM_NextTurn at once clears the replay-animation flag.
	/// </summary>
	public static void IM_StartBlitzSwitchAnimation()
	{
		if(instance == null) {
			return;
		}

		SetReplayAnimationPlaying(true);

		queue.Clear();
		if(GameController.IsInOnlineMode() && GameController.onlineGameMode == OnlineGameMode.Blitz)
		{
			queue.Enqueue(instance.SM_StartSplash);
		}
		
		instance.SM_NextTurn();
	}

	/// <summary>
	/// True from IM_Start* until SM_NextTurn finds the queue empty. SM_SubmitTurn and Update read
	/// it through IsReplayAnimationPlaying.
	/// </summary>
	private static bool isReplayAnimationPlaying = false;

	public static bool IsReplayAnimationPlaying{
		get{
			return isReplayAnimationPlaying;
		}
	}

	private static void SetReplayAnimationPlaying(bool isReplayAnimationPlaying)
	{
		HUD.isReplayAnimationPlaying = isReplayAnimationPlaying;
	}

	/// <summary>
	/// Runs the next queued step, passing its own name so the step's tween can call back here when
	/// it completes. If a step never calls back, the chain stops there and the flag stays true.
	/// Destroying roundSplash here removes the splash from the step before.
	/// </summary>
	private void SM_NextTurn()
	{
		if(roundSplash != null) {
			Destroy(roundSplash);
			IgnoreSkip = false;
		}

		if(queue.Count > 0) {
			queue.Dequeue().Invoke("SM_NextTurn");
		}
		else
		{
			SetReplayAnimationPlaying(false);
		}
	}

    /// <summary>
    /// Lowers nothing and starts no tween. It hides the player label and passes control straight on
    /// to methodName; DontRequireReceiver keeps a missing receiver from raising an error.
    /// </summary>
    public void SM_ReadResidue(string methodName)
    {
        playerLabel.SetActive(false);
        gameObject.SendMessage(methodName, SendMessageOptions.DontRequireReceiver);
    }

    #region CardSwappedPopup
	/// <summary>
	/// Spawns the card-swapped popup; its controller calls callback when it finishes.
	/// </summary>
	public void ShowSwappedPopup(Callback callback)
	{
		GameObject go = (GameObject) Instantiate(cardSwappedPopupPrefab);
		cardSwappedController = go.GetComponent<CardSwappedController>();
		
		cardSwappedController.Finished = callback;

		SoundManager.Instance.PlaySound(new Sound(opponentUseCardSound));
    }

	/// <summary>
	/// Fades out whichever swap or extra-use popup was opened last; nothing happens if none has
	/// been opened.
	/// </summary>
	public void OnCloseSwappedPopupl()
	{
		if(cardSwappedController != null)
		{
			cardSwappedController.OnFadedOut();
		}
	}

	/// <summary>
	/// Same as ShowSwappedPopup, but the popup shows the given texture path and description key.
	/// </summary>
	public void ShowExtraUsingPopup(Callback callback, string path, string descriptionKey)
	{
		GameObject go = (GameObject) Instantiate(cardExtraUsingPopupPrefab);
		cardSwappedController = go.GetComponent<CardSwappedController>();
		
		cardSwappedController.UseSpecialInfo = true;
		cardSwappedController.PathTexture = path;
		cardSwappedController.DescriptionKey = descriptionKey;
		cardSwappedController.Finished = callback;

		SoundManager.Instance.PlaySound(new Sound(opponentUseCardSound));
	}

	public void OnCloseExtraUsingPopupl()
	{
		if(cardSwappedController != null)
		{
			cardSwappedController.OnFadedOut();
		}
	}

	/// <summary>
	/// Only the deck-switcher tween receives methodName, so the chain continues exactly once, when
	/// that tween completes.
	/// </summary>
	private void HideOpponentPanels(string methodName)
	{
		HideOpponentHand();
		HideOpponentExtraPanel();
		HideOpponentDecksSwitcher(methodName);
	}
    #endregion

    #region PopupAnimation
	#region UI switcher
    /// <summary>
    /// Round splash between turns. On standalone builds it shows the turn balloon for 3 s through
    /// ShowSplashAndContinue instead. Elsewhere it creates the current team's switcher view, with
    /// the label showing half-turn + 1 (half-turn 4 shows "5"). It then flies the view in from half
    /// its width past the left edge to x 0, and later out past the right edge. The exit tween
    /// carries methodName.
    /// </summary>
    private void SM_StartSplash(string methodName)
	{
		if(Platform.IsStandalone())
		{
			ShowYourTurnSplash("Label_TurnSplash", false);
			StartCoroutine(ShowSplashAndContinue(methodName));
			return;
		}

		TeamConfig config = TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.CurrentTeam));
		roundSplash = (GameObject)Instantiate(config.switcherViewPrefab);
		UILabel label = roundSplash.transform.Find("RoundLabel").gameObject.GetComponent<UILabel>();
		label.text = (GameController.Instance.CurrentHalfTurn() + 1).ToString();

		Camera guiCamera = NGUITools.FindCameraForLayer(roundSplash.layer);
		// delta is half the splash's world width, so nearPos and farPos place it just off screen
		// on each side.
		float delta = NGUIMath.CalculateAbsoluteWidgetBounds(roundSplash.transform).size.x / 2;
		Vector3 nearPos = guiCamera.ScreenToWorldPoint(new Vector3(-delta, 0, guiCamera.nearClipPlane + 50));
		Vector3 farPos = guiCamera.ScreenToWorldPoint(new Vector3(guiCamera.pixelWidth + delta, 0, guiCamera.nearClipPlane + 50));
		if (gongSound != null) SoundManager.Instance.PlaySound(new Sound(gongSound));
		roundSplash.transform.position = nearPos;
		
		Hashtable ht = new Hashtable();
		ht.Add(iT.MoveTo.delay, 0.2f);
		ht.Add(iT.MoveTo.x, 0);
		ht.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutBack);
		ht.Add(iT.MoveTo.time, 0.3f);
		
		iTween.MoveTo(roundSplash, ht);
		ht = new Hashtable();
		ht.Add(iT.MoveTo.x, farPos.x);
		ht.Add(iT.MoveTo.delay, 1.5f);
		ht.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutQuad);
		if(!String.IsNullOrEmpty(methodName))
		{
			ht.Add(iT.MoveTo.oncomplete, methodName);
			ht.Add(iT.MoveTo.oncompletetarget, gameObject);
		}
		ht.Add(iT.MoveTo.time, 0.15f);
		iTween.MoveTo(roundSplash, ht);
	}

	private IEnumerator ShowSplashAndContinue(string methodName)
	{
		yield return new WaitForSeconds(3f);
		DestroyYourTurnSplash();
		yield return new WaitForSeconds(0.2f);
		BroadcastMessage(methodName);
		IgnoreSkip = false;
	}
	
	/// <summary>
	/// Lowers the player label by its own height, the reverse of SM_AddPopup, and continues the
	/// chain when the tween completes.
	/// </summary>
	private void SM_ClosePopup(string methodName)
	{
		Hashtable ht;
		ht = new Hashtable();
		ht.Add(iT.MoveTo.y, playerLabel.transform.position.y - NGUIMath.CalculateAbsoluteWidgetBounds(playerLabel.transform).size.y);
		ht.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutQuint);
		ht.Add(iT.MoveTo.time, 0.2f);
		if(!String.IsNullOrEmpty(methodName))
		{
			ht.Add(iT.MoveTo.oncomplete, methodName);
			ht.Add(iT.MoveTo.oncompletetarget, gameObject);
		}
		iTween.MoveTo(playerLabel, ht);

		// If the label is inactive or no iTween component is attached to it, the chain is
		// continued directly so the sequence does not stop waiting for a completion that will not
		// come.
		if(!playerLabel.activeInHierarchy || playerLabel.GetComponent<iTween>() == null){
			gameObject.SendMessage(methodName);
		}
	}
	#endregion

    #region Popup with player title
	/// <summary>
	/// Fills the player label for whoever moves now and raises it from the bottom centre of the
	/// screen. Online it uses the local player's or the opponent's name, avatar and colour.
	/// Hot-seat uses each side's short name with the current team's colour. Challenge and tutorial
	/// use the AI name and the TEAM_2 colour. The tween's completion continues the chain.
	/// </summary>
	private void SM_AddPopup(string methodName)
	{
		if(!playerLabel.activeInHierarchy)
			playerLabel.SetActive(true);

		UILabel nameLabel = playerLabel.transform.GetComponentInChildren<UILabel>();
		UITexture avatarTexture = playerLabel.GetComponentInChildren<UITexture> ();

		if (GameController.IsInOnlineMode())
		{
			if (GameController.Instance.CurrentTeam == GameController.Instance.OwnTeam) 
			{
				nameLabel.text = Localization.Localize("Label_switcherPopup_Your_turn");

				avatarTexture.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;

				// A material is created only once, the first time; later calls reuse it and only
				// change its tint.
				if (avatarTexture.material == null)
				{
					Material material = new Material (avatarTexture.shader);
					material.mainTexture = avatarTexture.mainTexture;

					avatarTexture.material = material;
				}
				avatarTexture.material.SetColor (ShaderProperty.Wrap.Transform.r, TeamHelper.GetTeamColor (GameController.Instance.OwnTeam));
			} 
			else {
				nameLabel.text = string.Format(Localization.Localize("Label_switcherPopup_opponent_turn"), NetworkController.Instance.Current.OpponentName);
				avatarTexture.mainTexture = AvatarsConfig.Instance.GetAvatarByUID (NetworkController.Instance.Current.OpponentAvatarUID).IconTexture;

				Color col = TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.OpponentTeamColor);

				//if team color id is 0, opponent team color should be taken from the current team
				if(NetworkController.Instance.Current.OpponentTeamColor == 0)
				{
					col = TeamHelper.GetTeamColor(GameController.Instance.CurrentTeam);
				}

				if (avatarTexture.material == null)
				{
					Material material = new Material (avatarTexture.shader);
					material.mainTexture = avatarTexture.mainTexture;

					avatarTexture.material = material;
				}
				avatarTexture.material.SetColor (ShaderProperty.Wrap.Transform.r, col);
			}

			// During a blitz real-time replay the opponent's hand backs are redrawn. It is passed
			// null so that it does not continue the chain a second time.
			if (GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.IsRealTimeReplaying)
			{
				RedrawOpponentHand(null);
			}
		}
		else if (GameController.gameMode == GameMode.HotSeat)
		{
			if (GameController.Instance.CurrentTeam == Team.TEAM_2)
			{
				nameLabel.text = string.Format(Localization.Localize("Label_switcherPopup_opponent_turn"), HotSeatController.Instance.currentHotSeatData.opponentsShortName);
			}
			else if (GameController.Instance.CurrentTeam == Team.TEAM_1)
			{
				nameLabel.text = string.Format(Localization.Localize("Label_switcherPopup_opponent_turn"), HotSeatController.Instance.currentHotSeatData.ownShortName);
			}

			avatarTexture.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture;

			if (avatarTexture.material == null)
			{
				Material material = new Material (avatarTexture.shader);
				material.mainTexture = avatarTexture.mainTexture;

				avatarTexture.material = material;
			}

			if (GameController.Instance.CurrentTeam == Team.TEAM_2)
			{
				avatarTexture.material.SetColor (ShaderProperty.Wrap.Transform.r, TeamHelper.GetTeamColor (Team.TEAM_2));
			}
			else if (GameController.Instance.CurrentTeam == Team.TEAM_1)
			{
				avatarTexture.material.SetColor (ShaderProperty.Wrap.Transform.r, TeamHelper.GetTeamColor (Team.TEAM_1));
			}
		}
		else if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
		{
			nameLabel.text = string.Format(Localization.Localize("Label_switcherPopup_opponent_turn"), Localization.Localize("Label_AI_player_name"));
			// Falls back to the player's own avatar when there is no game data or EnemyAvatarUID
			// is -1.
			avatarTexture.mainTexture = GameController.Instance.gameData2 == null || GameController.Instance.gameData2.EnemyAvatarUID == -1 ? AvatarsConfig.Instance.GetCurrentAvatar().IconTexture : AvatarsConfig.Instance.GetAvatarByUID(GameController.Instance.gameData2.EnemyAvatarUID).IconTexture;
			if (avatarTexture.material == null)
			{
				Material material = new Material (avatarTexture.shader);
				material.mainTexture = avatarTexture.mainTexture;
				
				avatarTexture.material = material;
			}
			
			avatarTexture.material.SetColor (ShaderProperty.Wrap.Transform.r, TeamHelper.GetTeamColor (Team.TEAM_2));
		}
		
		Camera guiCamera = NGUITools.FindCameraForLayer(playerLabel.layer);		
		// x is half the camera's pixel width and y is 0, so the label starts centred on the bottom
		// edge of the screen.
		Vector3 point = guiCamera.ScreenToWorldPoint(new Vector3(guiCamera.pixelWidth * .5f, 0, guiCamera.nearClipPlane + 50));
		
		playerLabel.transform.position = point;

		Hashtable ht = new Hashtable();
		ht.Add(iT.MoveTo.delay, 0.1f);
		ht.Add(iT.MoveTo.x, 0);
		ht.Add(iT.MoveTo.ignoretimescale, true);
		// Goes up by the label's height from its world Y, mirroring SM_ClosePopup.
		ht.Add(iT.MoveTo.y, playerLabel.transform.position.y + NGUIMath.CalculateAbsoluteWidgetBounds(playerLabel.transform).size.y);
		ht.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutQuint);
		ht.Add(iT.MoveTo.time, 0.2f);
		if(!String.IsNullOrEmpty(methodName))
		{
			ht.Add(iT.MoveTo.oncomplete, methodName);
			ht.Add(iT.MoveTo.oncompletetarget, gameObject);
		}
		iTween.MoveTo(playerLabel, ht);
	}
	#endregion

    #region Blitz-extraCards
	/// <summary>
	/// Rebuilds the face-down view of the opponent's blitz hand and extra cards, then shows the
	/// opponent's deck switcher. The hand slides in (and continues the chain) only when neither the
	/// hand nor the extra panel is already up; otherwise the chain, if any, continues at once.
	/// </summary>
	private void RedrawOpponentHand (string methodName)
	{
		foreach (Transform slotTransform in opponentCardSlots) {
			if(slotTransform.childCount > 0) {
			    Destroy(slotTransform.GetChild(0).gameObject);
			}
		}

        // Backs fill the rightmost slots. With 4 alive hand cards, handStartIndex is 2, so slots 2
        // to 5 get backs and slots 0 and 1 stay empty.
        int handStartIndex = 6 - GameController.Instance.CurrentDeck.GetAllAliveInHandCards().Count;
		TeamConfig config = TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.CurrentTeam));

		for (int i = handStartIndex; i < 6; i++)
		{
			GameObject cardBody = NGUITools.AddChild(opponentCardSlots[i].gameObject, cardBackPrefab);
			cardBody.GetComponentInChildren<UISprite>().spriteName = config.cardBackSpriteName;
			
			UITexture iconTexture = cardBody.GetComponentInChildren<UITexture>();
			ResourcesHelper.UpdateTexture(iconTexture, config.RandomCardBackPath);
			// The face icon stays hidden until MoveCardTo turns the card over.
			iconTexture.gameObject.SetActive(false);
		}
		
		opponentExtraCarousel.Clear();
		// One spyglass back is added per extra card in the current deck, whatever that card's
		// state.
		for (int i = 0; i < GameController.Instance.CurrentDeck.cards.FindAll(c => c.IsExtra).Count; i++)
		{
            GameObject cardBody = Instantiate(cardBackPrefab) as GameObject;
            cardBody.GetComponentInChildren<UISprite>().spriteName = "card_back_spyglass";
            UITexture iconTexture = cardBody.GetComponentInChildren<UITexture>();
            ResourcesHelper.UpdateTexture(iconTexture, "images/card_back_spyglass");
            iconTexture.gameObject.SetActive(false);
			opponentExtraCarousel.AddNewObject(cardBody);
		}
		opponentExtraCarousel.UpdateCarouselSettings();

		ShowOpponentDecksSwitcher();

		if(!opponentHandShown && !openedOpponentExtraPanel)
		{
			ShowOpponentHand(methodName);
		}
		else if(!String.IsNullOrEmpty(methodName))
		{
			gameObject.SendMessage(methodName);
		}
	}

	/// <summary>
	/// Slides the opponent's hand up to the resting slot height. It hides the extra panel first,
	/// because the two panels take turns on screen.
	/// </summary>
	private void ShowOpponentHand(string methodName)
	{
		opponentHandShown = true;

		HideOpponentExtraPanel();

		Hashtable hashtable = new Hashtable();
		hashtable.Add(iT.MoveTo.ignoretimescale, true);
		hashtable.Add(iT.MoveTo.y, positionYSlots);
		hashtable.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutBack);
		hashtable.Add(iT.MoveTo.time, 0.3f);
		if(!String.IsNullOrEmpty(methodName))
		{
			hashtable.Add(iT.MoveTo.oncomplete, methodName);
			hashtable.Add(iT.MoveTo.oncompletetarget, gameObject);
		}
		iTween.MoveTo(opponentHandBlitz, hashtable);
	}

	/// <summary>
	/// Drops the opponent's hand 200 below the resting height. If a tween is still attached to the
	/// hand, SM_NextTurn is called first, which advances the static queue by one step.
	/// </summary>
	private void HideOpponentHand()
	{
		if(opponentHandBlitz.GetComponent<iTween>() != null) {
			instance.SM_NextTurn();
		}

		opponentHandShown = false;
		Hashtable hashtable = new Hashtable();
		hashtable.Add(iT.MoveTo.ignoretimescale, true);
		hashtable.Add(iT.MoveTo.y, positionYSlots - 200);
		hashtable.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutBack);
		hashtable.Add(iT.MoveTo.time, 0.3f);
		iTween.MoveTo(opponentHandBlitz, hashtable);
	}

	/// <summary>
	/// Raises the opponent's extra panel to y 462 after hiding the hand. HideOpponentExtraPanel
	/// sends it to -462.
	/// </summary>
	private void ShowOpponentExtraPanel()
	{
		openedOpponentExtraPanel = true;

		HideOpponentHand();

		TweenPosition.Begin(opponentExtraCardsPanel, 0.3f, new Vector3(opponentExtraCardsPanel.transform.localPosition.x, 462, 0f));
		opponentExtraCardsPanel.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;
	}

	private void HideOpponentExtraPanel()
	{
		openedOpponentExtraPanel = false;

		TweenPosition.Begin(opponentExtraCardsPanel, 0.3f, new Vector3(opponentExtraCardsPanel.transform.localPosition.x, -462, 0f));
		opponentExtraCardsPanel.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;
	}

	/// <summary>
	/// Raises the opponent's card at index 50 units and plays the select sound. If the extra panel
	/// is up, the hand comes back first. Any other raised card is lowered silently so only one is
	/// up at a time. An empty slot still records the index but moves nothing.
	/// </summary>
	private void OpponentSelectCard(int index)
	{
		if(openedOpponentExtraPanel) {
            ShowOpponentHand(null);
		}

		if(showedCardIndex != -1) {
			OpponentDeselectCardSilent(showedCardIndex);
		}

		showedCardIndex = index;
		if(opponentCardSlots[index].childCount > 0)
		{
			SoundManager.Instance.PlaySound(new Sound(opponentSelectCardSound));

			TweenPosition.Begin(opponentCardSlots[index].GetChild(0).gameObject, 0.05f, new Vector3(0, 50, 0f));
		}
	}

	/// <summary>
	/// Lowers the card with no sound; used when another card is about to be raised.
	/// </summary>
	private void OpponentDeselectCardSilent(int index)
	{
		showedCardIndex = -1;
		if(opponentCardSlots[index].childCount > 0)
		{
			TweenPosition.Begin(opponentCardSlots[index].GetChild(0).gameObject, 0.05f, Vector3.zero);
		}
	}

    /// <summary>
    /// Lowers the card with the deselect sound and clears showedCardIndex.
    /// </summary>
    private void OpponentDeselectCard(int index)
	{
		showedCardIndex = -1;
		if(opponentCardSlots[index].childCount > 0)
		{
			SoundManager.Instance.PlaySound(new Sound(opponentDeselectCardSound));

			TweenPosition.Begin(opponentCardSlots[index].GetChild(0).gameObject, 0.05f, Vector3.zero);
		}
	}

	/// <summary>
	/// Lowers the centred carousel card and animates a copy of it, so the carousel item itself
	/// stays in place.
	/// </summary>
	private void IM_OpponentUseCard()
	{
		TweenPosition.Begin(opponentExtraCarousel.GetCenteredObject().gameObject, 0.05f, Vector3.zero);
		StartCoroutine(MoveCardTo(Instantiate(opponentExtraCarousel.GetCenteredObject().gameObject) as GameObject, true));
	}

	private void OnOpponentSelectExtraCardInPosition(int position) {
		showCardQueue.Enqueue(position);
	}

	/// <summary>
	/// Picks which opponent hand card to reveal. It takes the queued position if that slot holds a
	/// card, otherwise a random occupied slot. If the queue's head slot is empty, the head stays
	/// queued. A different raised card is lowered, then the chosen card object itself is animated
	/// and destroyed.
	/// </summary>
	private void IM_OpponentCarousel_ShowExtra()
	{
		Transform newObj = null;
		// Show card with queued position.
		if(showCardQueue.Count > 0 && opponentCardSlots[showCardQueue.Peek()].childCount > 0) {
			newObj = opponentCardSlots[showCardQueue.Dequeue()].GetChild(0);
		} else {

            List<Transform> slotWithCards = opponentCardSlots.FindAll(slot => slot != null && slot.childCount > 0);
			if(slotWithCards != null && slotWithCards.Count > 0) {
				newObj = slotWithCards[UnityEngine.Random.Range(0, slotWithCards.Count)].GetChild(0);
			}
		}

		if(showedCardIndex != -1 && newObj != null && opponentCardSlots[showedCardIndex] != null && opponentCardSlots[showedCardIndex].childCount > 0 && newObj != opponentCardSlots[showedCardIndex].GetChild(0)) {
			OpponentDeselectCard(showedCardIndex);
		}

		showedCardIndex = -1;
		if(newObj != null) {
        	StartCoroutine(this.MoveCardTo(newObj.gameObject, false));
        }
    }

	/// <summary>
	/// Brings up the panel the card belongs to, the hand for a reveal or the extra panel for a use.
	/// It waits frame by frame until that panel's flag is set. Then it flips the card face up,
	/// reparents it under the HUD and grows it to 2.55x in 0.2 s. After 0.3 s it shrinks the card
	/// to zero and destroys it when the shrink finishes.
	/// </summary>
	private IEnumerator MoveCardTo(GameObject cardBody, bool useCard)
	{
		if(openedOpponentExtraPanel && !useCard)
		{
			OnHideOpponentDecks();
			while(!opponentHandShown)
			{
				yield return null;
			}
		}
		else if(opponentHandShown && useCard)
		{
			OnShowOpponentDecks();
			while(!openedOpponentExtraPanel)
			{
				yield return null;
			}
		}
		
		// Inactive children are included because RedrawOpponentHand deactivated the icon.
		UITexture iconTexture = cardBody.GetComponentsInChildren<UITexture>(true)[0];
		UISprite cardBodySprite = cardBody.GetComponentsInChildren<UISprite>(true)[0];
		if(iconTexture != null && cardBodySprite != null)
		{
			iconTexture.gameObject.SetActive(true);
			cardBodySprite.gameObject.SetActive(false);
		}
		cardBody.transform.parent = transform;
		TweenPosition.Begin(cardBody, 0.2f, Vector3.one);
		TweenScale ts = TweenScale.Begin(cardBody, 0.2f, new Vector3(2.55f, 2.55f, 1.0f));
		ts.method = UITweener.Method.EaseOut;
		yield return new WaitForSeconds(0.3f);
		// The card can be destroyed during the 0.3 s wait, so this check keeps the shrink from
		// running on a destroyed object.
		if(cardBody != null)
		{
			ts = TweenScale.Begin(cardBody, 0.2f, Vector3.zero);
			EventDelegate.Add(ts.onFinished, () => { Destroy(ts.gameObject); }, true);
		}
	}

	private void IM_OpponentCarousel_OnRightButtonRelesed()
	{
		opponentExtraCarousel.OnRightButtonReleasedEvent();
	}

	private void IM_OpponentCarousel_OnLeftButtonRelesed()
	{
		opponentExtraCarousel.OnLeftButtonReleasedEvent();
	}

	/// <summary>
	/// Pressing a carousel arrow while the hand is shown swaps to the extra panel first.
	/// </summary>
	private void IM_OpponentCarousel_OnLeftButtonClicked()
	{
		if(opponentHandShown) {
			ShowOpponentExtraPanel();
		}

		opponentExtraCarousel.OnLeftButtonPressedEvent();
	}

	private void IM_OpponentCarousel_OnRightButtonClicked()
	{
		if(opponentHandShown) {
			ShowOpponentExtraPanel();
		}

		opponentExtraCarousel.OnRightButtonPressedEvent();
	}

	/// <summary>
	/// Follows the opponent's carousel scroll. It brings up the extra panel if the hand was shown,
	/// lowers the current centre card, and slides to the item at itemTimeOffset.
	/// </summary>
	private void OnScrollOpponentCarousel(float itemTimeOffset)
	{
		if(opponentHandShown) {
			ShowOpponentExtraPanel();
		}
		StopScrollOpponentCarousel();

		RoundItemController roundItemController = opponentExtraCarousel.GetItemAtCenter(itemTimeOffset);
		// Once centred, the card is raised as the opponent's click raises it in the hand.
		roundItemController.onReposition = () => TweenPosition.Begin(roundItemController.gameObject, 0.05f, new Vector3(0, 50, 0f));
		opponentExtraCarousel.SlideCarousel(roundItemController);
	}

	private void StopScrollOpponentCarousel()
	{
		TweenPosition.Begin(opponentExtraCarousel.GetCenteredObject().gameObject, 0.05f, Vector3.zero);
	}

	/// <summary>
	/// Lowers the centred card with the deselect sound.
	/// </summary>
	private void OnRefreshOpponentCarousel()
	{
		SoundManager.Instance.PlaySound(new Sound(opponentDeselectCardSound));

		TweenPosition.Begin(opponentExtraCarousel.GetCenteredObject().gameObject, 0.05f, Vector3.zero);
	}

	#endregion

	#region  UI decks switcher
	/// <summary>
	/// InverseTransformPoint of the parent's own position is the local origin, so the target x
	/// works out to 0 + 88. HideOpponentDecksSwitcher uses 0 - 200.
	/// </summary>
	private void ShowOpponentDecksSwitcher()
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add(iT.MoveTo.ignoretimescale, true);
		hashtable.Add(iT.MoveTo.x, deck.transform.parent.InverseTransformPoint (deck.transform.parent.transform.position).x + 88.0f);
		hashtable.Add(iT.MoveTo.time, 0.3f);
		iTween.MoveTo(opponentDecksSwitcher.gameObject, hashtable);
	}

	/// <summary>
	/// Clearing the reveal queue keeps positions from one replay from carrying into the next.
	/// </summary>
	private void HideOpponentDecksSwitcher(string methodName)
	{
		showCardQueue.Clear();
		
		Hashtable hashtable = new Hashtable();
		hashtable.Add(iT.MoveTo.ignoretimescale, true);
		hashtable.Add(iT.MoveTo.x, deck.transform.parent.InverseTransformPoint (deck.transform.parent.transform.position).x - 200.0f);
		hashtable.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutBack);
		hashtable.Add(iT.MoveTo.time, 0.3f);
		if(!String.IsNullOrEmpty(methodName))
		{
			hashtable.Add(iT.MoveTo.oncomplete, methodName);
			hashtable.Add(iT.MoveTo.oncompletetarget, gameObject);
		}
		iTween.MoveTo(opponentDecksSwitcher.gameObject, hashtable);
	}

	private void OnShowOpponentDecks()
	{
		opponentDecksSwitcher.SwitchToExtraDeck();
	}

	private void OnHideOpponentDecks()
	{
		opponentDecksSwitcher.SwitchToNormalDeck();
	}

	#endregion

	#region  everytimehide
	/// <summary>
	/// Slides the player's deck out to x -200 and drops the carousel panel 500 below rest. Unless
	/// the extra panel is open, it also drops the hand slots 200. methodName is attached to exactly
	/// one tween: the deck's when the extra panel is open (the slots do not move then), the slots'
	/// otherwise. So the chain continues once.
	/// </summary>
	private void HideOwnPanels(string methodName)
	{	
		Hashtable hashtable = new Hashtable();
		hashtable.Add(iT.MoveTo.ignoretimescale, true);
		hashtable.Add(iT.MoveTo.x, deck.transform.parent.InverseTransformPoint (deck.transform.parent.transform.position).x - 200.0f);
		hashtable.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutBack);
		hashtable.Add(iT.MoveTo.time, 0.3f);
		if(isExtraPanelOpened && !String.IsNullOrEmpty(methodName))
		{
			hashtable.Add(iT.MoveTo.oncomplete, methodName);
			hashtable.Add(iT.MoveTo.oncompletetarget, gameObject);
		}
		iTween.MoveTo(deck, hashtable);
		
		if(!isExtraPanelOpened)
		{
			hashtable = new Hashtable();
			hashtable.Add(iT.MoveTo.ignoretimescale, true);
			hashtable.Add(iT.MoveTo.y, positionYSlots - 200);
			hashtable.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutQuad);
			hashtable.Add(iT.MoveTo.time, 0.3f);
			if(!String.IsNullOrEmpty(methodName))
			{
				hashtable.Add(iT.MoveTo.oncomplete, methodName);
				hashtable.Add(iT.MoveTo.oncompletetarget, gameObject);
			}
			iTween.MoveTo(slotsObject, hashtable);
		}

		GameObject obj = carousel.transform.parent.parent.gameObject;
		carousel.transform.parent.gameObject.SetActive(true);
		TweenPosition.Begin(obj, 0.3f, new Vector3(obj.transform.localPosition.x, carouselPanelPositionY - 500.0f, 0f));
		obj.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;
	}

	/// <summary>
	/// Mirror of HideOwnPanels, attaching methodName the same way. It also hides the skip bubble,
	/// returns the carousel to rest (or 382 while the extra panel is open), refreshes the deck
	/// visibility and, on the player's turn, shows the "your turn" balloon.
	/// </summary>
	private void ShowOwnPanels(string methodName)
	{
		Hashtable hashtable = new Hashtable();
		hashtable.Add(iT.MoveTo.ignoretimescale, true);
		hashtable.Add(iT.MoveTo.x, deck.transform.parent.InverseTransformPoint (deck.transform.parent.transform.position).x + 88.0f);
		hashtable.Add(iT.MoveTo.time, 0.3f);
		if(isExtraPanelOpened && !String.IsNullOrEmpty(methodName))
		{
			hashtable.Add(iT.MoveTo.oncomplete, methodName);
			hashtable.Add(iT.MoveTo.oncompletetarget, gameObject);
		}
		iTween.MoveTo(deck, hashtable);

		HideSkipPopup();

		if(!isExtraPanelOpened)
		{
			hashtable = new Hashtable();
			hashtable.Add(iT.MoveTo.ignoretimescale, true);
			hashtable.Add(iT.MoveTo.y, positionYSlots);
			hashtable.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutBack);
			hashtable.Add(iT.MoveTo.time, 0.3f);
			if(!String.IsNullOrEmpty(methodName))
			{
				hashtable.Add(iT.MoveTo.oncomplete, methodName);
				hashtable.Add(iT.MoveTo.oncompletetarget, gameObject);
			}
			iTween.MoveTo(slotsObject, hashtable);
		}

		GameObject obj = carousel.transform.parent.parent.gameObject;
		carousel.transform.parent.gameObject.SetActive(true);
		TweenPosition.Begin(obj, 0.3f, new Vector3(obj.transform.localPosition.x, !isExtraPanelOpened ? carouselPanelPositionY : 382f, 0f));
		obj.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;

		RedrawDeckSlots();

		// The balloon is skipped while an action awaits the server or while the opponent's turn is
		// replayed after the player's own.
		if(GameController.IsPlayerTurn() && !GameController.Instance.IsGameActionAwaitServer() && !GameController.Instance.ReplayOpponentAfterMe)
		{
			ShowYourTurnSplash("Label_YourTurn", false);
		}
	}

	#endregion

	#region Skip buble

	/// <summary>
	/// Shows the hint bubble by the submit button. The first parameter is the oncomplete method
	/// name, not a position. Update calls this every frame, but the pop-in runs only when the
	/// bubble is not already fully opaque. After HideSkipPopup fades it to alpha 0, the next call
	/// scales it in again from 0.01 to 1 over 0.2 s.
	/// </summary>
	private void SM_SkipUnits(string positionNameKey, string labelNameKey) {
		
		skipPopup.transform.localPosition = new Vector3(0, 50.0f, 0);
		UILabel l = skipPopup.GetComponentInChildren<UILabel>();

		if(l.text != labelNameKey)
		{
			skipPopup.GetComponentInChildren<UILabel>().text = Localization.Localize(labelNameKey);
		}

		if(l.color.a == 1)
		{
			return;
		}
		
		Color c = l.color;
		c.a = 1f;
		l.color = c;
		
		UIBalloon b = skipPopup.GetComponentInChildren<UIBalloon>();
		if(b != null)
		{
			c = b.color;
			c.a = 1f;
			b.color = c;
		}
		
		skipPopup.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		Hashtable hash = new Hashtable();
		hash.Add(iT.ScaleTo.scale, Vector3.one);
		hash.Add(iT.ScaleTo.time, 0.2f);
		hash.Add(iT.ScaleTo.easetype, iTween.EaseType.easeOutQuad);
		
		if(!String.IsNullOrEmpty(positionNameKey))
		{
			hash.Add(iT.ScaleTo.oncomplete, positionNameKey);
			hash.Add(iT.ScaleTo.oncompletetarget, gameObject);
		}
		
		iTween.ScaleTo(skipPopup, hash);
	}

	/// <summary>
	/// Fades the bubble's balloon and label to alpha 0 in 0.1 s. It acts only when a balloon exists
	/// and is fully opaque, which makes repeated calls from Update cheap.
	/// </summary>
	private void HideSkipPopup()
	{
		UIBalloon b = skipPopup.GetComponentInChildren<UIBalloon>();

		if((b != null) && b.color.a != 1 || (b == null))
		{
			return;
		}

		Color c = b.color;
		c.a = 0f;
		TweenColor tweenColor = TweenColor.Begin(b.gameObject, 0.1f, c);
		tweenColor.Play(true);

		UILabel l = skipPopup.GetComponentInChildren<UILabel>();
		c = l.color;
		c.a = 0f;
		TweenColor.Begin(l.gameObject, 0.1f, c);
	}
	#endregion


    #region YourTurnSplash
	/// <summary>
	/// Shows the "your turn" balloon. It does nothing if no balloon is set or the game is a
	/// tutorial. The first label shows the localized key, and the second shows the close hint plus
	/// half-turn + 1. The collider blocks input only when blockUI is set. A click on the black
	/// screen or a card selection dismisses it through DestroyYourTurnSplash.
	/// </summary>
	private void ShowYourTurnSplash(string positionNameKey, bool blockUI)
	{
		if(yourTurnSplash == null || GameController.gameMode == GameMode.Tutorial)
		{
			return;
		}

		isYourTurnSplashShowed = true;

		UILabel[] turnLabels = yourTurnSplash.GetComponentsInChildren<UILabel>();
		turnLabels[0].text = Localization.Localize(positionNameKey);
		turnLabels[1].text = Localization.Localize("Label_ClickOnToClose") + "\n" + (GameController.Instance.CurrentHalfTurn() + 1).ToString();
		foreach (UILabel l in turnLabels)
		{
			Color c = l.color;
			c.a = 1f;
			l.color = c;
		}

		UIBalloon b = yourTurnSplash.GetComponentInChildren<UIBalloon>();
		if(b != null)
		{
			Color c = b.color;
			c.a = 1f;
			b.color = c;
		}
		
		yourTurnSplash.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		Hashtable hash = new Hashtable();
		hash.Add(iT.ScaleTo.scale, Vector3.one);
		hash.Add(iT.ScaleTo.time, 0.2f);
		hash.Add(iT.ScaleTo.easetype, iTween.EaseType.easeOutQuad);
		
		iTween.ScaleTo(yourTurnSplash, hash);

		yourTurnSplash.GetComponent<BoxCollider>().enabled = blockUI;
		ar.AddListener(GameEvents.SM_ClickOnBlackScreen.ToString(), DestroyYourTurnSplash);
		ar.AddListener(GameEvents.SM_CardSelected.ToString(), DestroyYourTurnSplash);
	}

	/// <summary>
	/// Fades the balloon and its labels out in 0.1 s, turns off its collider and drops the two
	/// dismiss listeners. It returns at once if no balloon is showing or the balloon is not fully
	/// opaque.
	/// </summary>
	private void DestroyYourTurnSplash()
	{
		if(!isYourTurnSplashShowed || yourTurnSplash == null) {
			return;
		}

		isYourTurnSplashShowed = false;
		UIBalloon b = yourTurnSplash.GetComponentInChildren<UIBalloon>();

		if((b != null) && b.color.a != 1 || (b == null))
		{
			return;
		}

		{
			Color c = b.color;
			c.a = 0f;
			TweenColor tweenColor = TweenColor.Begin(b.gameObject, 0.1f, c);tweenColor.Play(true);
		}

		UILabel[] turnLabels = new UILabel[2];
		turnLabels = yourTurnSplash.GetComponentsInChildren<UILabel>();
		foreach (UILabel l in turnLabels)
		{
			Color c = l.color;
			c.a = 0f;
			TweenColor.Begin(l.gameObject, 0.1f, c);
		}

		yourTurnSplash.GetComponent<BoxCollider>().enabled = false;
		ar.RemoveListener(GameEvents.SM_ClickOnBlackScreen.ToString(), DestroyYourTurnSplash);
		ar.RemoveListener(GameEvents.SM_CardSelected.ToString(), DestroyYourTurnSplash);
	}	
	#endregion
	#endregion

	/// <summary>
	/// Hides the player's deck.
	/// </summary>
	public void SM_StepDraft()
	{
		deck.SetActive(false);
	}

	public void PlaySound(AudioClip clip)
	{
		SoundManager.Instance.PlaySound(new Sound(clip));
	}
	
	/// <summary>
	/// Decides on a game-state change whether to offer the submit-victory popup a second later.
	/// Outside hot-seat nothing happens before the first action. In hot-seat with no actions, a
	/// text message names the winner, and the name order follows OwnTeam. In blitz, a win on the
	/// player's own turn after exactly CardCountOnHand actions gets no popup.
	/// </summary>
	private void OnGameStateDidChange(GameState gs)
	{
		if(GameController.gameMode != GameMode.HotSeat) 
		{
			if(GameController.Instance.GetActionsCount() == 0 
			   && !GameController.Instance.IsGameActionAwaitServer())
			{
			} 
			else if(!GameController.Instance.IsGameActionAwaitServer() && GameController.gameMode != GameMode.Challenge) 
			{
				if(gs == GameState.Won) {

					if(GameController.onlineGameMode != OnlineGameMode.Blitz || !GameController.IsPlayerTurn() || GameController.Instance.GetActionsCount() != GameSettings.Instance.CardCountOnHand)
					{
						Invoke("IM_ShowSubmitVictoryPopup", 1.0f);
					}
				}
			} 
			else if(GameController.gameMode == GameMode.Challenge && gs == GameState.Won && !GameController.Instance.IsAITurn) 
			{
				Invoke("IM_ShowSubmitVictoryPopup", 1.0f);
			}
		} 
		else if(GameController.Instance.GetActionsCount() == 0 
                && !GameController.Instance.IsGameActionAwaitServer()) 
		{
			if(gs == GameState.Lost) 
			{
				if(GameController.Instance.OwnTeam == Team.TEAM_1) 
				{
					PopupStack.Instance.ShowMessage(HotSeatController.Instance.currentHotSeatData.opponentsShortName + " defeated " + HotSeatController.Instance.currentHotSeatData.ownShortName + "!");
				} 
				else if (GameController.Instance.OwnTeam == Team.TEAM_2) 
				{
					PopupStack.Instance.ShowMessage(HotSeatController.Instance.currentHotSeatData.ownShortName + " defeated " + HotSeatController.Instance.currentHotSeatData.opponentsShortName + "!");
				}
			} 
			else if(gs == GameState.Won) 
			{
				if(GameController.Instance.OwnTeam == Team.TEAM_2) 
				{
					PopupStack.Instance.ShowMessage(HotSeatController.Instance.currentHotSeatData.opponentsShortName + " defeated " + HotSeatController.Instance.currentHotSeatData.ownShortName + "!");
				} 
				else if (GameController.Instance.OwnTeam == Team.TEAM_1) 
				{
					PopupStack.Instance.ShowMessage(HotSeatController.Instance.currentHotSeatData.ownShortName + " defeated " + HotSeatController.Instance.currentHotSeatData.opponentsShortName + "!");
				}
			}
		} 
		else if(!GameController.Instance.IsGameActionAwaitServer() && gs == GameState.Won) 
		{
			Invoke("IM_ShowSubmitVictoryPopup", 1.0f);
		}
	}
	
	/// <summary>
	/// Confirm popup outside challenge and tutorial; both the first choice and the timeout end the
	/// turn.
	/// </summary>
	private void IM_ShowSubmitVictoryPopup()
	{
		if(GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
		{
			GameObject go = (GameObject) Instantiate ((ResourcesHelper.Load("Prefabs/popup_confirm_defeat_novictoryscreen", typeof(GameObject)) as GameObject));

			ConfirmPopup cs = go.GetComponent<ConfirmPopup>();

			cs.onTimeOut = GameController.Instance.EndTurn;
			cs.onChoice1 = GameController.Instance.EndTurn;
			cs.timerText = Localization.Localize("Label_submitPopup_sureTitle");
			cs.Lifetime = submitVictoryLifetime;
			PopupStack.Instance.AddPopUp(go);
		}
	}
	
	/// <summary>
	/// Challenge result screen; cancelling quits the game. OnShowVictoryScreenZoom is called by
	/// name after 0.8 s.
	/// </summary>
	private void OnShowVictoryScreenChallenges()			
	{
		GameObject popup = (GameObject) Instantiate(victoryScreenChallenges);
		popup.GetComponentInChildren<VictoryScreenChallenges>().Show(GameController.MapUID);
		popup.GetComponent<Popup>().onCancel = GameController.Instance.Quit;

		PopupStack.Instance.AddPopUp(popup);

		Invoke("OnShowVictoryScreenZoom", 0.8f);
	}
	
	/// <summary>
	/// Deactivates the in-game camera and sends "ActivateInGameCamera"; nothing happens when no
	/// camera is known.
	/// </summary>
	private void IM_DeactivateCamera()
	{
		if(inGameCameraObj != null) {
			inGameCameraObj.SetActive(false);
			ar.SendEvent("ActivateInGameCamera");
		}
	}

	private void OnReinforcementsDidAvailableChange()
	{
		RescheduleSwitcherDeckChange();
		UpdateExtraCardsState();
	}
	
	/// <summary>
	/// After a successful submit it rebuilds the extra-card carousel and deals hand cards with the
	/// fly-in animation. Dealing is skipped in hot-seat and during a blitz real-time replay. It
	/// then refreshes the card back and hides the blitz clocks if the game has ended.
	/// </summary>
	private void OnGameSubmitStateDidChange(GameSubmitState.SubmitStatus status)
	{
		if(status == GameSubmitState.SubmitStatus.Success)
		{
			RedrawExtraCards();

			if(GameController.gameMode != GameMode.HotSeat)
			{
				if(!GameController.IsInOnlineMode() || GameController.onlineGameMode != OnlineGameMode.Blitz || !GameController.Instance.IsRealTimeReplaying)
				{
			   		SetActiveExtraSlots(true);
				}
			}

			OnWSGameDidSendAction();

			if(GameController.gameMode != GameMode.HotSeat)
			{
				if(GameController.Instance.CurrentGameState == GameState.Lost)
				{
					HideBlitzIndicators();
				}
				else if(GameController.Instance.CurrentGameState == GameState.Won)
				{
					HideBlitzIndicators();
				}
			}
		}
	}

	/// <summary>
	/// Returns during the first turn: half-turn 0 or 1 with simple card undo, half-turn 0
	/// otherwise. Otherwise it places any missing hand cards without the deal animation.
	/// </summary>
	public void OnCancelUndo()
	{
		if(GameController.Instance.IsSimpleCardUndo() && GameController.Instance.CurrentHalfTurn() <= 1 ||
		   !GameController.Instance.IsSimpleCardUndo() && GameController.Instance.CurrentHalfTurn() == 0)
		{
			return;
		}

		SetActiveExtraSlots(false);
	}
	
	/// <summary>
	/// Creates a view for each extra card still in the deck that has none, parents it to the card's
	/// slot and tints it with the current team's colour. The card and its view then refer to each
	/// other through card.viewObj and card_component.card.
	/// </summary>
	public void CreateExtraCards()
	{
		if(GameController.Instance.CurrentDeck == null ||
		 	GameController.Instance.CurrentDeck.cards == null)
			return;

		Card[] cards = GameController.Instance.CurrentDeck.cards.FindAll(delegate (Card card) {
			return card != null && card.IsExtra && card.IsInDeck;
		}).ToArray();

		for (int i = 0; i < cards.Length; i++)
		{
			GameObject obj = cards [i].viewObj;

			if(obj == null)
			{
				GameObject slotObj = (GameObject)Instantiate(extraCardPrefab);
				slotObj.transform.parent = cards[i].slot.transform;
				slotObj.transform.localPosition = Vector3.zero;
				extraCardSlots.Add(slotObj);

				CardViewExtraController card_component = slotObj.GetComponentInChildren<CardViewExtraController>();
				
				card_component.transform.Find ("TweenTargetForSelectedState").gameObject.SetActive(false);
				
				card_component.card = cards [i];
				
				cards [i].viewObj = card_component.gameObject;
				
				UISprite card_body_sprite = card_component.transform.Find ("body").gameObject.GetComponent<UISprite> ();
				card_body_sprite.spriteName = cards [i].spriteName;
				card_body_sprite.material.SetColor (ShaderProperty.Wrap.Transform.r, TeamHelper.GetTeamColor (GameController.Instance.CurrentTeam));
			}

		}
		
		UpdateExtraCardsState();
	}

	/// <summary>
	/// Rebuilds the carousel from the current deck's extra cards. Every extra card is first taken
	/// out of swap. Cards with Counter &gt; 0 and no view get a new carousel item whose reposition
	/// callback clicks the card. Cards with Counter 0 are taken out of swap again. The loop runs
	/// from the end of the list, which sets the carousel order.
	/// </summary>
	public void RedrawExtraCards()
	{
		carousel.Clear ();
		Card[] extraCards = GameController.Instance.CurrentDeck.cards.FindAll(card => card.IsExtra).ToArray();

		int count = extraCards.Length;
		
		for (int i = count - 1; i >= 0; i--)
		{
			extraCards[i].RemoveFromSwap();
		}

		GameObject slot = null;
		for (int i = count - 1; i >= 0; i--)
		{
			Card current_card = extraCards[i];
			
			if(current_card.viewObj == null && current_card.Counter > 0)
			{
				slot = (GameObject)Instantiate(extraCardPrefab);
				carousel.AddNewObject(slot);
				
				slot.transform.localPosition = Vector3.zero;
				extraCardSlots.Add(slot);
				
				CardViewExtraController card_component = slot.GetComponentInChildren<CardViewExtraController>();
				slot.GetComponent<RoundItemController>().onReposition = card_component.SM_OnCardClick;
				
				card_component.transform.Find ("TweenTargetForSelectedState").gameObject.SetActive(false);
				
				card_component.card = current_card;
				card_component.Counter = current_card.Counter;
				
				current_card.viewObj = card_component.gameObject;
				current_card.slot = slot;
				
				UISprite card_body_sprite = card_component.transform.Find ("body").gameObject.GetComponent<UISprite> ();
				card_body_sprite.spriteName = current_card.spriteName;
				card_body_sprite.material.SetColor (ShaderProperty.Wrap.Transform.r, TeamHelper.GetTeamColor (GameController.Instance.CurrentTeam));
			}
			
			if(current_card.Counter == 0)
			{
				current_card.RemoveFromSwap();
			}
		}

		// Must run after all items are added so the carousel lays them out.
		carousel.UpdateCarouselSettings();
	}

	/// <summary>
	/// noUndo is true on the first turn: half-turn 0 without simple card undo, or half-turn 0 or 1
	/// with it. In versus modes (not Challenge, Tutorial or None) the hand is dealt with fly-in
	/// when noUndo is true (unless replaying) and placed without it otherwise. The carousel is
	/// rebuilt either way. Tutorial also slides the slots in on the player's turn, Challenge just
	/// refreshes the deck, and None always deals with fly-in.
	/// </summary>
	public void RescheduleSwitcherDeckChange()
	{
		bool noUndo = (!GameController.Instance.IsSimpleCardUndo() && GameController.Instance.CurrentHalfTurn() == 0) || 
			(GameController.Instance.IsSimpleCardUndo() && (GameController.Instance.CurrentHalfTurn() == 1 || GameController.Instance.CurrentHalfTurn() == 0));
		bool isVersusMode = GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial && GameController.gameMode != GameMode.None;

		if(noUndo && isVersusMode)
		{
			if(!GameController.Instance.IsRealTimeReplaying)
			{
				SetActiveExtraSlots(true);
			}
			RedrawExtraCards();
		}
		else if(isVersusMode)
		{
			SetActiveExtraSlots(false);
			RedrawExtraCards();
		}
		else if(GameController.gameMode == GameMode.Tutorial)
		{
			SetActiveExtraSlots(false);
			RedrawExtraCards();
			if(!GameController.Instance.IsAITurn)
			{
				StartCoroutine(AnimateSlotsIn());
			}
			RedrawDeckSlots();
		}
		else if(GameController.gameMode == GameMode.Challenge)
		{
			SetActiveExtraSlots(false);
			RedrawDeckSlots();
		}
		else if(GameController.gameMode == GameMode.None)
		{	
			SetActiveExtraSlots(true);
		}

		ClockDeckHandle();
	}

	/// <summary>
	/// If a slots tween is in flight, it snaps to that tween's target and stops it. It then parks
	/// the slots 200 below rest and waits one frame so the new position takes effect. Finally it
	/// tweens them back up to rest.
	/// </summary>
	IEnumerator AnimateSlotsIn()
	{
		if(slotsObject.GetComponent<iTween>() != null)
		{
			slotsObject.transform.localPosition = new Vector3(slotsObject.transform.localPosition.x, lastSlotsPositionY, slotsObject.transform.localPosition.z);
			iTween.Stop(slotsObject);
		}
		slotsObject.transform.localPosition = new Vector3(slotsObject.transform.localPosition.x, positionYSlots - 200, slotsObject.transform.localPosition.z);
		yield return null;

		Hashtable hashtable = new Hashtable();
		hashtable.Add(iT.MoveTo.ignoretimescale, true);
		lastSlotsPositionY = positionYSlots;
		hashtable.Add(iT.MoveTo.y, positionYSlots);
		hashtable.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutBack);
		hashtable.Add(iT.MoveTo.time, 0.3f);
		iTween.MoveTo(slotsObject, hashtable);
	}

	private void SetActiveExtraSlotsDefault()
	{
		SetActiveExtraSlots(true);
	}

	/// <summary>
	/// The revert prefab replaces confirmSimple only for this one ShowConfirmPopup call and is
	/// restored right after. Confirming calls UndoMove.
	/// </summary>
	private void ShowRevertConfirm()
	{
		SM_HidePausePopup();
		GameObject previousConfirm = PopupStack.Instance.confirmSimple;
		PopupStack.Instance.confirmSimple = confirmRevers;
		PopupStack.Instance.ShowConfirmPopup(Constants.ConfirmId.REVERT_TURN_CONFIRMATION_ID, "Label_ConfirmPopup_label_revert", "Label_ConfirmPopup_revert_title", null, GameController.Instance.UndoMove);
		PopupStack.Instance.confirmSimple = previousConfirm;
	}

	/// <summary>
	/// Closes the pause menu first. In versus games with actions made, it asks for confirmation
	/// unless the player is waiting for the opponent, in which case it surrenders at once.
	/// Challenge and tutorial games ask before showing the lose message. Everything else surrenders
	/// directly.
	/// </summary>
	private void Surrender()
	{
		SM_HidePausePopup();
		if(GameController.Instance.GetActionsCount() > 0 && GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial)
		{
			if(!GameController.Instance.IsWaitingForOpponent())
			{
				PopupStack.Instance.ShowConfirmPopup(Constants.ConfirmId.SURRENDER_CONFIRMATION_ID, null, ConfirmSurrender);
			}
			else
			{
				ConfirmSurrender();
			}
		}
		else if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
		{
			PopupStack.Instance.ShowConfirmPopup(Constants.ConfirmId.LEAVE_CHALLENGE_CONFIRMATION_ID, null, GameController.Instance.IM_ShowLoseChallengeMessage);
		}
		else
		{
			ConfirmSurrender();
		}
	}

	/// <summary>
	/// Stops the submit pulse before handing surrender to GameController.
	/// </summary>
	private void ConfirmSurrender()
	{
		UnRescheduleReinforsment();
		GameController.Instance.Surrender();
	}

	/// <summary>
	/// Online, the initiator's name goes on team1 and the other player's on team2. Every other mode
	/// puts the opponent on team1 and the player on team2.
	/// </summary>
	public void UpdateLablesData()
	{
		String ownName = NicknamesController.GetPlayerNickname();
		String opponentName = NicknamesController.GetOpponentNickname();
		if(GameController.gameMode == GameMode.Online)
		{
			team1Label.text = NetworkController.Instance.currentGame.isInitiator ? ownName : opponentName;
			team2Label.text = NetworkController.Instance.currentGame.isInitiator ? opponentName : ownName; 
		}
		else
		{
			team1Label.text = opponentName;
			team2Label.text = ownName;
		}
	}

	/// <summary>
	/// Offline modes give avatar1 the player's avatar in TEAM_1 colour and avatar2 the enemy avatar
	/// (or the player's) in TEAM_2 colour. Online, the initiator's avatar and colour go on avatar1.
	/// An opponent colour id of 0 falls back to the team colour of the slot the opponent sits in.
	/// </summary>
	public void UpdateAvatarTextureData()
	{
		if(GameController.gameMode == GameMode.HotSeat || GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
		{
			avatar1.mainTexture = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture; 
			if (avatar1.material == null)
			{
				Material material = new Material (avatar1.shader);
				material.mainTexture = avatar1.mainTexture;
				avatar1.material = material;
			}
			avatar1.material.SetColor (ShaderProperty.Wrap.Transform.r, TeamHelper.GetTeamColor (Team.TEAM_1));
			
			avatar2.mainTexture = GameController.Instance.gameData2 == null || GameController.Instance.gameData2.EnemyAvatarUID == -1 ? AvatarsConfig.Instance.GetCurrentAvatar().IconTexture : AvatarsConfig.Instance.GetAvatarByUID(GameController.Instance.gameData2.EnemyAvatarUID).IconTexture; 
			if (avatar2.material == null)
			{
				Material material = new Material (avatar2.shader);
				material.mainTexture = avatar2.mainTexture;
				avatar2.material = material;
			}
			avatar2.material.SetColor (ShaderProperty.Wrap.Transform.r, TeamHelper.GetTeamColor (Team.TEAM_2));
		}
		else 
		{
			if(NetworkController.Instance.currentGame == null) {
				return;
			}

			Texture initiatorAvatar = AvatarsConfig.Instance.GetAvatarByUID(NetworkController.Instance.Current.OpponentAvatarUID).IconTexture; 
			Texture recepientAvatar = AvatarsConfig.Instance.GetCurrentAvatar().IconTexture; 

			Color color = TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.OpponentTeamColor);
			Color ownColor = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);
			
			if(avatar1 != null) 
			{
				//if team color id is 0, opponent team color is the color of the team
				if(NetworkController.Instance.Current.OpponentTeamColor == 0)
				{
					color = TeamHelper.GetTeamColor(Team.TEAM_1);
				}
				
				avatar1.mainTexture = !NetworkController.Instance.currentGame.isInitiator ? initiatorAvatar : recepientAvatar; 
				Color finalColor = !NetworkController.Instance.currentGame.isInitiator ? color : ownColor;

				if (avatar1.material == null)
				{
					Material material = new Material (avatar1.shader);
					material.mainTexture = avatar1.mainTexture;
					avatar1.material = material;
				}
				avatar1.material.SetColor (ShaderProperty.Wrap.Transform.r, finalColor);
			}
			
			if(avatar2 != null) 
			{
				//if team color id is 0, opponent team color is the color of the team
				if(NetworkController.Instance.Current.OpponentTeamColor == 0)
				{
					color = TeamHelper.GetTeamColor(Team.TEAM_2);
				} 

				avatar2.mainTexture = !NetworkController.Instance.currentGame.isInitiator ? recepientAvatar : initiatorAvatar; 
				Color finalColor = !NetworkController.Instance.currentGame.isInitiator ? ownColor : color;

				if (avatar2.material == null)
				{
					Material material = new Material (avatar2.shader);
					material.mainTexture = avatar2.mainTexture;
					avatar2.material = material;
				}
				avatar2.material.SetColor (ShaderProperty.Wrap.Transform.r, finalColor);
			}
		}
	}
	
	/// <summary>
	/// A first tap schedules IM_ShowTeam1Info in 0.25 s, and later taps inside that window only
	/// raise clicked. Example: two taps 0.1 s apart give clicked 2, so the reinforcement view
	/// opens. One tap opens the user-info popup.
	/// </summary>
	public void SM_Team1LabelClicked()
	{
		clicked ++;
		if(!IsInvoking("IM_ShowTeam1Info")) {
			Invoke("IM_ShowTeam1Info", 0.25f);	
		}
	}
	
	public void SM_Team2LabelClicked()
	{
		clicked ++;
		if(!IsInvoking("IM_ShowTeam2Info")) {
			Invoke("IM_ShowTeam2Info", 0.25f);	
		}
	}
	
	/// <summary>
	/// clicked is reset, and currentTouch is cleared so the tap does not reach anything else.
	/// </summary>
	private void IM_ShowTeam1Info()
	{	
		if(clicked > 1 && GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial) {
			UpperButton_showTeam_Click(Team.TEAM_1);
			SoundManager.Instance.PlaySound(new Sound(buttonGeneral));
		} else if(PopupStack.CurrentPopupType != PopupIdentifier.PopupType.UserInfo) {
			ShowUserInfoPopup(Team.TEAM_1, team1Label.transform.position);
			SoundManager.Instance.PlaySound(new Sound(buttonGeneral));
		}
		
		clicked = 0;
		UICamera.currentTouch = null;
	}
	
	private void IM_ShowTeam2Info()
	{
		if(clicked > 1 && GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial) {
			UpperButton_showTeam_Click(Team.TEAM_2);
			SoundManager.Instance.PlaySound(new Sound(buttonGeneral));
		} else if(PopupStack.CurrentPopupType != PopupIdentifier.PopupType.UserInfo) {
			ShowUserInfoPopup(Team.TEAM_2, team2Label.transform.position);
			SoundManager.Instance.PlaySound(new Sound(buttonGeneral));
		}
		
		clicked = 0;
		UICamera.currentTouch = null;
	}
	
	public void OnShowTeam1ReinforsmentEvent()
	{
		if(GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial) {
			UpperButton_showTeam_Click(Team.TEAM_1);
		}
	}
	
	public void OnShowTeam2ReinforsmentEvent()
	{
		if(GameController.gameMode != GameMode.Challenge && GameController.gameMode != GameMode.Tutorial) {
			UpperButton_showTeam_Click(Team.TEAM_2);
		}
	}
	
	/// <summary>
	/// Opens the reinforcement view when the team is the player's own, when the no-ads spyglass is
	/// in inventory or when the current game has the spyglass product. Otherwise it opens the
	/// purchase popup. Name IDs are registered for both spyglass SKUs, and the description is
	/// placed 270 units into an 800-wide sliding panel.
	/// </summary>
	public void UpperButton_showTeam_Click (Team team)
	{
		if(team == GameController.Instance.OwnTeam || ShopController.Instance.IsProductInInventory(Constants.InAppId.REINFORSMENTS_SPYGLASS_NO_ADS + ShopController.skuSuffix) || NetworkController.Instance.currentGame.HasProduct(Constants.InAppId.REINFORSMENTS_SPYGLASS))
		{
			GameObject popup = (GameObject) Instantiate ((ResourcesHelper.Load("Prefabs/popup_firstReinforcment", typeof(GameObject)) as GameObject));
			popup.GetComponentInChildren<ReinforcementContentPrefab>().UpdateView(team);
			PopupStack.Instance.AddPopUp(popup);
		}
		else
		{
			//buy spyglass.
			BaseProductConfig spyglass = new BaseProductConfig();
			spyglass.sku = Constants.InAppId.REINFORSMENTS_SPYGLASS_NO_ADS;
			spyglass.name = Constants.SpyglassItemModel.Defaults.LOCALIZED_NAME_KEY;

			BaseProductConfig ownSpyglass = spyglass;
			ownSpyglass.sku = ownSpyglass.sku + ShopController.skuSuffix;

			BaseProductConfig.nameIDs[ownSpyglass.sku] = ownSpyglass.name; 
			
			spyglass = new BaseProductConfig();
			spyglass.sku = Constants.InAppId.REINFORSMENTS_SPYGLASS;
			spyglass.name = Constants.SpyglassItemModel.Defaults.LOCALIZED_NAME_KEY;
			BaseProductConfig opponentSpyglass = spyglass;
			
			BaseProductConfig.nameIDs[opponentSpyglass.sku] = ownSpyglass.name; 
			
			GameObject js = (GameObject) Instantiate (slidingPopup.gameObject);
			SlidingPopupForStack slidingPopupForStack = js.GetComponent<SlidingPopupForStack>(); 
			slidingPopupForStack.width = 800f;
			
			GameObject svedennia = (GameObject)Instantiate ((ResourcesHelper.Load("Prefabs/popup_buyProduct_description", typeof(GameObject)) as GameObject));
			svedennia.GetComponent<SpyglassDescriptionPopup>().SetProducts(ownSpyglass, opponentSpyglass);
			
			svedennia.transform.parent = slidingPopupForStack.slidePanel.transform;
			svedennia.transform.localPosition = new Vector3(270.0f, 0f, -1f);
			
			slidingPopupForStack.ShowPanel();
			PopupStack.Instance.AddPopUp(js);
		}
	}

	/// <summary>
	/// The popup opens anchored at the given world position, next to the tapped label.
	/// </summary>
	private void ShowUserInfoPopup (Team team, Vector3 vector)
	{
		GameObject popup = (GameObject) Instantiate ((ResourcesHelper.Load("Prefabs/popup_userInfo", typeof(GameObject)) as GameObject));
		popup.GetComponentInChildren<UserInfoPopup>().InitializeWith(team, CurrentOpponentData);
		PopupStack.Instance.AddPopUp(popup, true, vector);
	}

	/// <summary>
	/// Asks before leaving mid-turn once actions are made. Online, if a switch token was used in
	/// the replay part, the victory screen is shown instead of leaving.
	/// </summary>
	public void SM_Exit()
	{
		SM_HidePausePopup();

		if(GameController.Instance.GetActionsCount() > 0 && GameController.IsPlayerTurn() && !GameController.Instance.IsWaitingForOpponent())
		{
			PopupStack.Instance.ShowConfirmPopup(Constants.ConfirmId.EXIT_BATTLE_CONFIRMATION_ID, null, LeaveGameByRecipientEvent);
		}
		else
		{
			if(GameController.IsInOnlineMode() && NetworkController.Instance.currentGame != null && NetworkController.Instance.currentGame.switchTokenUsedInReplayPart != 0)
			{
				SM_ShowVictoryScreen();
				return;
			}
			LeaveGameByRecipientEvent ();
		}
	}

	/// <summary>
	/// A challenge or tutorial won on the player's side shows the result screen and stays in the
	/// match. Otherwise it records result 1 through CallingChallengeMethod for tutorials and
	/// unstarred challenges, logs out of the socket for online games, and loads the main menu.
	/// </summary>
	public void LeaveGameByRecipientEvent ()
	{
		if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
		{
			if(GameController.Instance.CurrentGameState == GameState.Won && !GameController.Instance.IsAITurn )
			{
				OnShowVictoryScreenChallenges();
				return;
			}
		}

		Challenge challange = ChallengesConfigCacheManager.Instance.GetChallengeByUID(GameController.MapUID);
		if(GameController.gameMode == GameMode.Tutorial || (challange != null && challange.CurrentStar == 0))
		{
			ChallengesConfigCacheManager.Instance.CallingChallengeMethod (GameController.MapUID, 1);
		}
		
		if(GameController.gameMode == GameMode.Challenge)
		{
			PopupStack.Instance.ClosePopUp();
		}
		else if(GameController.gameMode == GameMode.Online && NetworkController.Instance.IsWSAvailable)
		{
            ar.SendEvent ("WSLogout");
		}
		
		SceneLoader.LoadMainMenu();
	}

	/// <summary>
	/// Handles the submit button according to the match state. Each click inside the 0.25 s window
	/// also moves the window forward, so a burst of clicks acts only once. Example: clicks at 1.0,
	/// 1.2 and 1.4 s → only the 1.0 s click acts.
	/// </summary>
	public void SM_SubmitTurn ()
	{
		float now = Time.timeSinceLevelLoad;
		if(now - lastSubmitClickTime < 0.25f)
		{
			lastSubmitClickTime = now;
			return;
		}
		lastSubmitClickTime = now;

		if(GameController.gameMode == GameMode.Tutorial)
		{
			UnRescheduleReinforsment();
		}

		if(GameController.IsInOnlineMode() && GameController.Instance.CurrentGameState != GameState.Playing && NetworkController.Instance.currentGame.switchTokenUsedInReplayPart != 0)
		{
			SM_ShowVictoryScreen();
			return;
		}

		// Matches Update's btn_soldier_toggleOn state on the opponent's turn in non-blitz online
		// play. Pressing it leaves the match for the main menu.
		if(GameController.gameMode == GameMode.Online && !GameController.Instance.IsGameActionAwaitServer() && !GameController.IsPlayerTurn() && !GameController.Instance.IsWaitingForOpponent() && !IsReplayAnimationPlaying)
		{
			if(GameController.onlineGameMode == OnlineGameMode.Blitz) {
				return;
			}
			
			buttonSubmit.GetComponent<UIToggleButton>().Activate(false);
			buttonSubmit.GetComponent<UIToggleButton>().Set("btn_soldier_toggleOff");

			HideSkipPopup();
			UnRescheduleReinforsment();
			LeaveGameByRecipientEvent();
			return;
		}

		// In challenge or tutorial, IsAITurn decides whose result a Won or Lost state means. The
		// result screen or the lose message is shown instead of ending the turn.
		if((GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge) && GameController.Instance.CurrentGameState == GameState.Won)
		{
			if(!GameController.Instance.IsAITurn)
			{
				OnShowVictoryScreenChallenges();
			}
			else
			{
				GameController.Instance.IM_ShowLoseChallengeMessage();
			}
			return;
		}

		if((GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge) && GameController.Instance.CurrentGameState == GameState.Lost)
		{
			if(GameController.Instance.IsAITurn)
			{
				OnShowVictoryScreenChallenges();
			}
			else
			{
				GameController.Instance.IM_ShowLoseChallengeMessage();
			}
			return;
		}

		// Asks for confirmation when the player has made at least one action but fewer than
		// CardCountOnHand.
		if(GameController.Instance.IsTurnInProgress() && GameController.Instance.GetActionsCount() < GameSettings.Instance.CardCountOnHand && GameController.Instance.GetActionsCount() != 0)
		{
			PopupStack.Instance.ShowConfirmPopup("Label_ConfirmPopup_label_submit_wanrning", "Label_submitPopup_title", null, GameController.Instance.EndTurn);
		}
		else
		{
			GameController.Instance.EndTurn ();
		}
	}

	/// <summary>
	/// Sets the team's bar to fraction and colours it: ≤ 0.5 half-health colour, ≤ 0.75 normal, ≤ 1
	/// full. Example: 0.6 → normal. Above 1 the colour is left as it was, and other teams are
	/// ignored.
	/// </summary>
	private void SM_TeamLiveChanged(Team team, float fraction)
	{
		UISlider currentSlider = null;
		if(team == Team.TEAM_1)
		{
			currentSlider = team1HealthBar;
		}
		else if(team == Team.TEAM_2)
		{
			currentSlider = team2HealthBar;
		}
		
		if(currentSlider != null)
		{
			currentSlider.value = fraction;
			
			if(fraction <= .5)
			{
				currentSlider.foregroundWidget.color = GameSettings.Instance.ColorHalfHealth;
			}
			else if(fraction <= .75)
			{
				currentSlider.foregroundWidget.color = GameSettings.Instance.ColorNormalHealth;
			}
			else if(fraction <= 1)
			{
				currentSlider.foregroundWidget.color = GameSettings.Instance.ColorFullHealth;
			}
		}
	}

	private void SM_HideRandomStartCards()
	{
	}

	private void OnOffensiveDeckInfoDidChange()
	{
		RedrawDeckSlots();
		AviableReinforsment();
	}

	/// <summary>
	/// Hides the deck outside tutorial when no combology or deck cards are left and the deck is
	/// still active, and always hides it in challenge or on the AI's tutorial turn. Otherwise it
	/// reactivates an inactive deck. &amp;&amp; binds tighter than ||, so the challenge and AI-turn
	/// case stands on its own.
	/// </summary>
	private void RedrawDeckSlots()
	{
		if(GameController.Instance.CurrentDeck.GetCombologyCardsInDeck().Count == 0 
           && GameController.Instance.CurrentDeck.GetDeckCardsCount() == 0 
           && (deck.activeInHierarchy 
		    && GameController.gameMode != GameMode.Tutorial )
		  || (GameController.gameMode == GameMode.Challenge || (GameController.gameMode == GameMode.Tutorial && GameController.Instance.IsAITurn)))
		{
			deck.SetActive(false);
		}
		else if(!deck.activeInHierarchy)
		{
			deck.SetActive(true);
		}
	}

	/// <summary>
	/// Offline, once the card back no longer matches OwnTeam's team config, it reloads the card art
	/// and team colour for the side now playing.
	/// </summary>
	private void OnWSGameDidSendAction()
	{
		if(!GameController.IsInOnlineMode() && cardBack.GetComponent<UISprite>().spriteName != TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.OwnTeam)).cardBackSpriteName)
		{
			switcher.ReloadCardImages(TeamsConfig.Instance.getTeamById(TeamHelper.GetTeamIdFromTeam(GameController.Instance.OwnTeam)));
			currentTeamColorSprite.color = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);
			ClockDeckHandle();
		}
	}

	/// <summary>
	/// Places hand cards without the fly-in animation and, in versus modes, creates views for the
	/// extra cards.
	/// </summary>
	private void SM_SetBoardContent()
	{
		if(GameController.gameMode == GameMode.Tutorial)
		{
			UnRescheduleReinforsment();
		}

		SetActiveExtraSlots(false);

		if(GameController.gameMode != GameMode.Tutorial && GameController.gameMode != GameMode.Challenge)
		{
			CreateExtraCards();
		}
	}
	
	/// <summary>
	/// Gets the slot of free.
	/// </summary>
	/// <returns>The slot.</returns>
	private GameObject GetSlot()
	{
		GameObject slot = allSlots[0];
		allSlots.RemoveAt(0);
		return slot;
    }

	/// <summary>
	/// Offline, it clears old hand cards. In hot-seat it also pauses behind the black screen
	/// labelled with the next player's nickname until SM_ClickOnBlackScreen. Cards not in hand then
	/// lose their slots, and the switcher returns to the normal deck.
	/// </summary>
	public void SM_DestroyBoardContent()
	{
		if(!GameController.IsInOnlineMode())
		{
			SM_RemoveOldDraft();
			if(GameController.gameMode == GameMode.HotSeat)
			{
				GameController.Instance.IsPause = true;
				BlackScreen.SetActive(true);
				if(GameController.Instance.OwnTeam == Team.TEAM_2)
				{
					BlackScreen.GetComponentInChildren<UILabel>().text = NicknamesController.GetOpponentNickname();
				}
				else if(GameController.Instance.OwnTeam == Team.TEAM_1)
				{
					BlackScreen.GetComponentInChildren<UILabel>().text = NicknamesController.GetPlayerNickname();
				}
			}
		}

		ClearUnusedSlots();

		if(switcher.IsExtraActive)
		{
			switcher.SwitchToNormalDeck();
		}
	}

	/// <summary>
	/// Blitz only. Times are shown as mm:ss from TimeSpan.Minutes and Seconds: 95 s → "01:35", and
	/// 3725 s → "02:05" because the hours are dropped. On the player's own timed turn it shows both
	/// clocks with the player's own time. While waiting it hides the clocks. On the opponent's turn
	/// it shows the opponent's colour and "thinking" on their side.
	/// </summary>
	public void ClockDeckHandle ()
	{
		if(!GameController.IsInOnlineMode())
		{
			return;
		}

		if(GameController.onlineGameMode != OnlineGameMode.Blitz)
		{
			return;
		}
		
		TimeSpan ts = TimeSpan.FromSeconds(GameController.Instance.GameTimeLeft);
		string myTimeLeft = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
		TimeSpan opponentTs = TimeSpan.FromSeconds(NetworkController.Instance.currentGame.remainingTime);
		string opponentTimeLeft = string.Format("{0:00}:{1:00}", opponentTs.Minutes, opponentTs.Seconds);
		bool isInitiator = NetworkController.Instance.currentGame.isInitiator;
		
		if (GameController.IsPlayerTurn() 
		   && GameController.Instance.IsTurnTimerStarted 
		   && NetworkController.Instance.currentGame.switchTokenUsedInReplayPart == 0 )
		{
			musicOutTimerHandle = false;
			CancelInvoke(Constants.RandomToast.InvokeMethodName);
			CancelInvoke(Constants.RandomToast.InvokeMethodNameNext);

			BlitzIndicatorsFalseSwitching(true, false);
			// The initiator's time is on the left, so each client's own side gets the clock.
			ClockLeft.SetActive(!isInitiator);
			ClockRight.SetActive(isInitiator);
			currentTeamColorSprite.color = TeamHelper.GetTeamColor(GameController.Instance.OwnTeam);

			if(NetworkController.Instance.currentGame.isInitiator)
			{
				if (TimerLeft.activeSelf)
				{
					TimerLeft.GetComponentInChildren<UILabel>().text = myTimeLeft;
				}
				if (TimerRight.activeSelf)
				{
					TimerRight.GetComponentInChildren<UILabel>().text = opponentTimeLeft;
				}
			}
			else
			{
				if (TimerRight.activeSelf)
				{
					TimerRight.GetComponentInChildren<UILabel>().text = myTimeLeft;
				}
				if (TimerLeft.activeSelf)
				{
					TimerLeft.GetComponentInChildren<UILabel>().text = opponentTimeLeft;
				}
			}

		}
		else
		{		
		    if((GameController.Instance.IsWaitingForOpponent() || GameController.Instance.ReplayOpponentAfterMe) &&
                !GameController.Instance.IsRealTimeReplaying)
            {
                BlitzIndicatorsFalseSwitching(false, false);
                return;
            }

		    if( NetworkController.Instance.currentGame.switchTokenUsedInReplayPart == 0 )
			{
			    BlitzIndicatorsFalseSwitching(true, true);

				ClockLeft.SetActive(!isInitiator);
				ClockRight.SetActive(isInitiator);
				currentTeamColorSprite.color = TeamHelper.GetTeamColor(GameController.Instance.OpponentsTeam);
				if(NetworkController.Instance.currentGame.isInitiator)
				{
					if (TimerLeft.activeSelf)
					{
						TimerLeft.GetComponentInChildren<UILabel>().text = myTimeLeft;
					}
					if (TimerRight.activeSelf && !isBlitzSwitched && !musicOutTimerHandle)
					{
						TimerRight.GetComponentInChildren<UILabel>().text = Localization.Localize("thinking");
					}
				}
				else
				{
					if (TimerRight.activeSelf)
					{
						TimerRight.GetComponentInChildren<UILabel>().text = myTimeLeft;
					}
					if (TimerLeft.activeSelf && !isBlitzSwitched && !musicOutTimerHandle)
					{
						TimerLeft.GetComponentInChildren<UILabel>().text = Localization.Localize("thinking");
					}
				}
				// The hourglass is emptied while the opponent thinks.
				labelBlitzTimer.transform.parent.transform.Find("HourglassAnimated").GetComponent<UISprite>().fillAmount = 0;
			}
		}
	}

	/// <summary>
	/// Detaches and destroys every card object under every hand slot.
	/// </summary>
	private void SM_RemoveOldDraft()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			for(int c = slots[i].transform.childCount - 1; c >= 0; c--)
			{
				foreach (Transform activeCardInSlot in slots[i].transform)
				{
					activeCardInSlot.parent = null;
					Destroy(activeCardInSlot.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Free slots are all slots minus those held by alive hand cards.
	/// </summary>
	private void UpdateAllSlots()
	{
		allSlots = new BetterList<GameObject>();
		foreach (GameObject slot in slots)
		{
			allSlots.Add(slot);
		}
		foreach (Card card in GameController.Instance.CurrentDeck.GetAllAliveInHandCards())
		{
			if(card.slot != null)
			{
				allSlots.Remove(card.slot);
			}
		}
	}

	/// <summary>
	/// Frees the slot reference of every card that is no longer in hand so GetSlot can reuse it.
	/// </summary>
	public void ClearUnusedSlots()
	{
		foreach (Card card in GameController.Instance.CurrentDeck.cards)
		{
			if(!card.IsInHand)
			{
				card.slot = null;
			}
		}
	}

	/// <summary>
	/// Destroys the first child of every hand slot.
	/// </summary>
	public void SM_RemoveExtraCards()
	{
		foreach (GameObject slotObject in slots)
		{
			if(slotObject.transform.childCount > 0)
			{
				Transform slot = slotObject.transform.GetChild(0);
				if(slot != null && slot.gameObject != null)
				{
					Destroy(slot.gameObject);
				}
			}
		}
	}

    #region animations

	/// <summary>
	/// Deals hand cards that have no view yet; cards that already have a view are left untouched.
	/// It returns on the AI's turn in challenge or tutorial, and also when the current deck is not
	/// the player's. ShowPanel is forced off while the extra panel is open. New views fly from the
	/// deck through a point above their slot into place, 0.1 s apart, or snap in when ShowPanel is
	/// false.
	/// </summary>
	private void SetActiveExtraSlots(bool ShowPanel)
	{
		if(GameController.gameMode == GameMode.Challenge || GameController.gameMode == GameMode.Tutorial)
		{
			if(GameController.Instance.IsAITurn)
				return;
		}
		
		//Control card deck
		if(GameController.Instance.CurrentDeck.TeamId != TeamHelper.GetTeamIdFromTeam(GameController.Instance.OwnTeam))
		{
			DebugUtils.Log("SM_ActiveExtraSlots error");
			return;
		}
		
		// While the extra panel is open the hand is hidden, so cards are placed without the deal
		// animation.
		ShowPanel = isExtraPanelOpened ? false : ShowPanel;
		
		UpdateAllSlots();

		//Creating card or usin exist
		BetterList<Card> allCards = new BetterList<Card>();
		foreach (Card card in GameController.Instance.CurrentDeck.GetAllAliveInHandCards())
		{
			allCards.Add(card);
		}
		
		BetterList<Card> CardsForApply = new BetterList<Card>();
		for (int i = 0; i < allCards.size; i++){
			GameObject objCard = allCards[i].viewObj;
			if(objCard == null)
			{
				objCard = Instantiate(allCards[i].cardView) as GameObject;
				allCards[i].viewObj = objCard;
				allCards[i].viewObj.transform.Find("TweenTargetForSelectedState").gameObject.SetActive(false);
				if(allCards[i].slot == null)
				{	
					allCards[i].slot = GetSlot();
				}
				CardsForApply.Add(allCards[i]);	
			}
		}

		//Comparer(position by X axis)
		CardsForApply.Sort(delegate(Card a, Card b) {
			Vector3 slotA = b.slot.transform.position;
			return slotA.x.CompareTo(a.slot.transform.position.x);
		});
		
		//Apply sets
		for (int i = 0; i < CardsForApply.size; i++) {

			GameObject slot = CardsForApply[i].slot;
			GameObject card = CardsForApply[i].viewObj;
			
			//Sound
			if(CardsForApply[i].selectSound != null){
				card.GetComponent<CardSoundController>().selectSound = CardsForApply[i].selectSound;
			}
			
			//Show
			if(ShowPanel){
				card.transform.parent = slot.transform;
				card.transform.position = deck.transform.position;
				card.transform.localRotation = Quaternion.identity;
				
				// Midpoint of the path: half the card's start x in slot space, 280 units up.
				Vector3 point = new Vector3(card.transform.localPosition.x / 2, 280, 0);
				Hashtable param = new Hashtable();
				param.Add("IgnoreTimeScale", true);
				param.Add("islocal", false);
				param.Add("path", new Vector3[] {card.transform.localPosition, point, Vector3.zero});
				param.Add("speed", 3000);
				param.Add("delay", i * 0.1);
				param.Add("easetype", "easeInOutCubic");
				
				if(i == 0 && cardDealSound != null) {
					PlaySound(cardDealSound);
				}

				iTween.MoveTo(card, param);
				
			} else {
				card.transform.parent = slot.transform;
				card.transform.localPosition = Vector3.zero;
				card.transform.localRotation = Quaternion.identity;
			}
			
			//Set Event Trigger
			UIButtonMessage buttonMessage;
			
			// Four message components route release, press-and-hold, hover and hover-out on the
			// view to handlers on the Card's own object.
			buttonMessage = card.AddComponent<UIButtonMessage>();
			buttonMessage.target = CardsForApply[i].gameObject;
			buttonMessage.limitClickTime = true;
			buttonMessage.functionName = Constants.HudMethod.OnCardStopClick;
			buttonMessage = card.AddComponent<UIButtonMessage>();
			buttonMessage.trigger = UIButtonMessage.Trigger.OnPressAndHold;
			buttonMessage.target = CardsForApply[i].gameObject;
			buttonMessage.functionName = Constants.HudMethod.OnCardStartClick;
			
			buttonMessage = card.AddComponent<UIButtonMessage>();
			buttonMessage.trigger = UIButtonMessage.Trigger.OnMouseOver;
			buttonMessage.target = CardsForApply[i].gameObject;
			buttonMessage.functionName = Constants.HudMethod.OnCardMouseOver;
			
			buttonMessage = card.AddComponent<UIButtonMessage>();
			buttonMessage.trigger = UIButtonMessage.Trigger.OnMouseOut;
			buttonMessage.target = CardsForApply[i].gameObject;
			buttonMessage.functionName = Constants.HudMethod.OnCardMouseOut;
			
			//Icon atlas
			if(CardsForApply[i].iconAtlas != null && !String.IsNullOrEmpty(CardsForApply[i].spriteName)){
				UISprite card_body_sprite = card.transform.Find("body").gameObject.GetComponent<UISprite>();
				card_body_sprite.atlas = CardsForApply[i].iconAtlas;
				card_body_sprite.spriteName = CardsForApply[i].spriteName;
				Color teamColor = TeamHelper.GetTeamColor(GameController.Instance.CurrentTeam);
				card_body_sprite.material.SetColor(ShaderProperty.Wrap.Transform.r, teamColor);
			}

			if(CardsForApply[i].IsVisible)
			{
				CardsForApply[i].DrawIcon();
				CardsForApply[i].DrawCounter();
			}
			
			// The drag and view controllers from the card prefab are removed so that the card
			// object's messages handle the card.
			Destroy(card.GetComponent<CardViewController>());
			Destroy(card.GetComponent<UIDragObject>());
		}
		
		AviableReinforsment();
		if(ShowPanel)
		{
			RedrawDeckSlots();
		}
	}
	
	/// <summary>
	/// Locks the card whose status changed; extra cards also refresh the extra-card state.
	/// </summary>
	private void SetActiveSwitcherAndExtraPanel(Card card, Tile tile)
	{ 
		card.Lock();
		if (card.IsExtra)
		{
			UpdateExtraCardsState();
		}
	}

	/// <summary>
	/// The counter shows how many combology cards are left in the deck, or 0 when there is no deck.
	/// </summary>
	private void AviableReinforsment()
	{
		int cardCount = 0;
		if(GameController.Instance.CurrentDeck != null)
		{
			cardCount = GameController.Instance.CurrentDeck.GetCombologyCardsInDeck().Count;
		}

		cardsCounterLabel.text = cardCount.ToString();
	}

	/// <summary>
	/// Online only; it refreshes the switcher's extra-card state and the blocker over the carousel.
	/// </summary>
	public void UpdateExtraCardsState()
	{
		if(!GameController.IsInOnlineMode())
		{
			return;
		}

		switcher.UpdateCardExtraState();
		UpdateExtraCardBlocker();
	}
	
    /// <summary>
    /// The selected unit takes priority over the selected card.
    /// </summary>
    private void SM_ShowSelectedInfo()
	{
		if(GameController.Instance.SelectedUnit)
		{
			ActivateCardInfo(GameController.Instance.SelectedUnit);
		}
		else if(GameController.Instance.SelectedCard)
		{
			ActivateCardInfo(GameController.Instance.SelectedCard);
		}
	}
    #endregion
	
	#region Info Popup
	
	/// <summary>
	/// Opens the info popup for a unit on the board at the unit's screen position. The position is
	/// projected through the main camera and back out through the layer-16 UI camera. Artillery
	/// gets the unit itself, transport the control-info prefab, and every other type the basic info
	/// prefab. With help active, a one-line reinforcement note is anchored to the popup's
	/// cardPanel.
	/// </summary>
	public static void ActivateCardInfo(BaseUnit unit)
	{
		if(instance != null && unit != null)
		{
			GameObject unitInfo = null;

			Camera currentCamera = Camera.main;
			Vector3 touchPosition = currentCamera.WorldToScreenPoint(unit.transform.position);
			touchPosition = NGUITools.FindCameraForLayer (16).ScreenToWorldPoint (touchPosition);
			
			if(unit.info.unitType != Constants.Cards.TYPE_NAME_ARTILLERY &&
			   unit.info.unitType != Constants.Cards.TYPE_NAME_TRANSPORT)
			{
				unitInfo = (GameObject) Instantiate (ResourcesHelper.Load("Prefabs/popup_unitInfo", typeof(GameObject)) as GameObject);
				unitInfo.GetComponentInChildren<UnitInfoPopup>().Show(unit.info);
			}
			else if(unit.info.unitType == Constants.Cards.TYPE_NAME_TRANSPORT)
			{
				unitInfo = (GameObject) Instantiate (ResourcesHelper.Load("Prefabs/popup_unitWithControllInfo", typeof(GameObject)) as GameObject);
				unitInfo.GetComponentInChildren<UnitInfoPopup>().Show(unit.info);
			}
			else
			{
				unitInfo = (GameObject) Instantiate (ResourcesHelper.Load("Prefabs/popup_artilleryInfo", typeof(GameObject)) as GameObject);
				unitInfo.GetComponentInChildren<UnitInfoPopup>().Show(unit);
			}

			//Add reinforsments info if help activated
			if(HelpController.isHelpActive)
			{
				GameObject reinforsment = (GameObject) Instantiate (ResourcesHelper.Load("Prefabs/popup_onelineReinforsmentInfo", typeof(GameObject)) as GameObject);
				reinforsment.transform.parent = unitInfo.transform;
				
				reinforsment.GetComponent<UIAnchor>().container = unitInfo.transform.Find("cardPanel").gameObject;
			}
			
			PopupStack.Instance.AddPopUp(unitInfo, true, touchPosition);
		}
	}

	/// <summary>
	/// Uses the card view's position, so the card needs a view object.
	/// </summary>
	public static void ActivateCardInfo(Card card)
	{
		if(instance != null && card != null)
		{
			ActivateCardInfo(card, card.viewObj.transform.position);
		}
	}

	/// <summary>
	/// Artillery cards get the artillery popup through ShowCard, and every other type the
	/// control-info popup.
	/// </summary>
	public static void ActivateCardInfo(Card card, Vector3 position)
	{
		if(instance != null && card != null)
		{
			GameObject unitInfo = null;
			if(card.info.unitType == Constants.Cards.TYPE_NAME_ARTILLERY)
			{
				unitInfo = (GameObject) Instantiate (ResourcesHelper.Load("Prefabs/popup_artilleryInfo", typeof(GameObject)) as GameObject);
				unitInfo.GetComponentInChildren<UnitInfoPopup>().ShowCard(card);
			}
			else
			{
				unitInfo = (GameObject) Instantiate (ResourcesHelper.Load("Prefabs/popup_unitWithControllInfo", typeof(GameObject)) as GameObject);
				unitInfo.GetComponentInChildren<UnitInfoPopup>().Show(card);
			}
			
			//Add reinforsments info if help activated
			if(HelpController.isHelpActive)
			{
				GameObject reinforsment = (GameObject) Instantiate (ResourcesHelper.Load("Prefabs/popup_onelineReinforsmentInfo", typeof(GameObject)) as GameObject);
				reinforsment.transform.parent = unitInfo.transform;
				
				reinforsment.GetComponent<UIAnchor>().container = unitInfo.transform.Find("cardPanel").gameObject;
			}
			
			PopupStack.Instance.AddPopUp(unitInfo, true, position);
		}
	}
	#endregion

	
	#region Pause extra panel
	
	/// <summary>
	/// Opening and closing the pause popup also toggles the game pause through the callbacks set in
	/// Awake.
	/// </summary>
	public void SM_ShowPausePopup(){
		pausePopup.OpenPopup();
	}
	
	public void SM_HidePausePopup(){
		pausePopup.SM_HidePopup();
	}

	public void OnPauseButtonClicked(GameObject button){
		SM_ShowPausePopup();
	}
	
	#endregion
	
	
	#region Popup
	/// <summary>
	/// Opens the 584 × 514 popup with its content only when no popup is open.
	/// </summary>
	public void SM_CallPopup(){
		if (!PopupController.isPopupOpen) {
			GameObject popupBase = Instantiate(popupBasePrefab) as GameObject;
			popupBase.GetComponent<PopupController>().ScalePopup(new Vector2(584,514), true);
			
			GameObject content = Instantiate(contentPrefab) as GameObject;
			content.transform.localPosition = Vector3.forward * -1;
			content.transform.parent = popupBase.transform;
		}
	}
	#endregion

	private void SM_SetVisibleCard(bool flag)
	{
	}

	private void SM_SetActiveGUIElements(bool flag)
	{
	}
	
	#region GameEvents
	
	/// <summary>
	/// Only VictoryUnit updates change the health bars.
	/// </summary>
	private void SetTeamInfo(BaseUnit unit)
	{
		if(unit is VictoryUnit)
		{
			SM_TeamLiveChanged(unit.team, VictoryUnit.CalcHealthPercentForTeam(unit.team));
		}
	}

	/// <summary>
	/// Recomputes both health bars, labels, avatars and card counters. The ranked icon follows the
	/// current game but is forced off in tutorial and challenge.
	/// </summary>
	private void SM_RefreshGameState()
	{
		SM_TeamLiveChanged(Team.TEAM_1, VictoryUnit.CalcHealthPercentForTeam(Team.TEAM_1));
		SM_TeamLiveChanged(Team.TEAM_2, VictoryUnit.CalcHealthPercentForTeam(Team.TEAM_2));
		UpdateLablesData();
		UpdateAvatarTextureData();
		AviableReinforsment();
		UpdateExtraCardsState();

		versusIconsSwitcher.IsRanked = NetworkController.Instance.Current.IsRanked;
		if(GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge)
		{
			versusIconsSwitcher.IsRanked = false;
		}
	}

	private void randomStartPosSlots()
	{
		for (int i = 0; i < slots.Length; i++)
		{
			slots[i].transform.position += new Vector3(0, UnityEngine.Random.Range(5, 10), 0);
			slots[i].transform.Rotate(new Vector3(0, 0, UnityEngine.Random.Range(-3, 3)));
		}
	}

	#endregion

	/// <summary>
	/// Each frame it picks the submit button's look and hint from a ladder of conditions. The first
	/// match wins and returns. Inside an AI turn, Lost shows the victory hint and other finished
	/// states show defeat, matching the IsAITurn inversion in SM_SubmitTurn. Pulses and hints are
	/// started again every frame, but their own guards make repeated calls cheap.
	/// </summary>
	void Update()
	{
		GameController gc = GameController.Instance;
		UIToggleButton submitToggle = buttonSubmit.GetComponent<UIToggleButton>();

		if(gc.IsAITurn)
		{
			if(gc.CurrentGameState == GameState.Playing)
			{
				submitToggle.Activate(false);
				submitToggle.Set("btn_soldier_toggleOff");
				HideSkipPopup();
				UnRescheduleReinforsment();
			}
			else if(gc.CurrentGameState == GameState.Lost)
			{
				submitToggle.Activate(true);
				submitToggle.Set("btn_soldier_toggleSkip");
				RescheduleReinforsment();
				SM_SkipUnits(string.Empty, "Label_Skip_Victory");
			}
			else
			{
				submitToggle.Activate(true);
				submitToggle.Set("btn_soldier_toggleDefeat");
				SM_SkipUnits(string.Empty, "Label_Skip_Defeat");
			}
			return;
		}

		// Skip state: waiting for the opponent outside a real-time replay, or an action that can
		// be skipped, unless IgnoreSkip is set.
		if((gc.IsWaitingForOpponent() && !gc.IsRealTimeReplaying || gc.CanSkipAction()) && !IgnoreSkip)
		{
			submitToggle.Activate(true);
			submitToggle.Set("btn_soldier_toggleSkip");
			SM_SkipUnits(string.Empty, "Label_Skip_Units");
			return;
		}

		if(gc.CurrentGameState != GameState.Playing && GameController.IsInOnlineMode() && NetworkController.Instance.currentGame.switchTokenUsedInReplayPart != 0)
		{
			submitToggle.Activate(true);
			submitToggle.Set("btn_soldier_toggleSkip");
			RescheduleReinforsment();
			SM_SkipUnits(string.Empty, "Label_Skip_GameOver");
			return;
		}

		if(gc.IsTurnInProgress() &&
		   (gc.GetActionsCount() > 0 && GameController.gameMode != GameMode.Tutorial ||
		    GameController.gameMode == GameMode.Tutorial && gc.CurrentGameState == GameState.Playing && gc.GetActiveAnimationsCount() == 0))
		{
			submitToggle.Activate(true);
			submitToggle.Set("btn_soldier_toggleOff");
			// Once every card in hand is used, the button pulses and the warning hint appears.
			if(gc.GetActionsCount() == GameSettings.Instance.CardCountOnHand)
			{
				SM_SkipUnits(string.Empty, "Label_ConfirmPopup_label_submit_wanrning");
				RescheduleReinforsment();
			}
			else
			{
				UnRescheduleReinforsment();
				HideSkipPopup();
			}
			return;
		}

		// Outside online timed modes, an action waiting on the server shows the wait sprite.
		if(gc.IsGameActionAwaitServer() && GameController.onlineGameMode == OnlineGameMode.None)
		{
			submitToggle.Activate(true);
			submitToggle.Set("btn_soldier_toggleWait");
			SM_SkipUnits(string.Empty, "Label_Skip_Sending");
			return;
		}

		bool isTutorialOrChallenge = GameController.gameMode == GameMode.Tutorial || GameController.gameMode == GameMode.Challenge;

		if(gc.CurrentGameState == GameState.Won && isTutorialOrChallenge)
		{
			submitToggle.Activate(true);
			submitToggle.Set("btn_soldier_toggleSkip");
			RescheduleReinforsment();
			SM_SkipUnits(string.Empty, "Label_Skip_Victory");
			return;
		}

		if(gc.CurrentGameState == GameState.Lost && isTutorialOrChallenge)
		{
			submitToggle.Activate(true);
			submitToggle.Set("btn_soldier_toggleDefeat");
			SM_SkipUnits(string.Empty, "Label_Skip_Defeat");
			return;
		}

		if(submitPointer.activeInHierarchy && isTutorialOrChallenge)
		{
			submitToggle.Activate(true);
			submitToggle.Set("btn_soldier_toggleOff");
			HideSkipPopup();
			return;
		}

		// The games list counts as ready after the first check, or once the socket is up and its
		// first list check is done.
		bool isGamesListReady = !gc.IsFirstChecking || NetworkController.Instance.IsWSAvailable && !gc.IsFirstCheckingGamesList;

		// On the opponent's turn in non-blitz online play, with nothing loading, the button turns
		// on with the refresh hint. SM_SubmitTurn treats a press here as leaving the match.
		if(GameController.IsInOnlineMode() && GameController.onlineGameMode == OnlineGameMode.None && !gc.isLoadingGame && !gc.IsGameActionAwaitServer()
		   && !GameController.IsPlayerTurn() && !gc.IsWaitingForOpponent() && !IsReplayAnimationPlaying && !SceneLoader.Instance.IsLoading && !NetworkController.Instance.IsEnteringGame
		   && isGamesListReady)
		{
			submitToggle.Activate(true);
			submitToggle.Set("btn_soldier_toggleOn");
			SM_SkipUnits(string.Empty, "Label_Skip_Refresh");
			return;
		}

		if(GameController.IsPlayerTurn() && !gc.IsTurnInProgress() && !gc.IsGameActionAwaitServer() ||
		   (gc.IsWaitingForOpponent() || (!GameController.IsPlayerTurn() && isGamesListReady || (GameController.onlineGameMode == OnlineGameMode.Blitz || GameController.gameMode == GameMode.Tutorial))))
		{
			submitToggle.Activate(false);
			submitToggle.Set("btn_soldier_toggleOff");
			HideSkipPopup();
			UnRescheduleReinforsment();
		}
		else
		{
			// Disabled state; it also stops the timer tick if it is playing.
			submitToggle.Activate(false);
			submitToggle.Set("btn_soldier_toggleDisabled");
			HideSkipPopup();
			UnRescheduleReinforsment();
			if(timerNowSoundObject != null)
			{
				Destroy(timerNowSoundObject);
			}
		}
	}

	private void HandleHotkeys()
	{
		if(PopupStack.popupsOpen || ChatMessageReader.IsOpenedChat || GameController.Instance.IsInputLocked())
		{
			return;
		}

		bool isRecipient = GameController.IsInOnlineMode() && !NetworkController.Instance.currentGame.isInitiator;

		if(Input.GetKeyDown(KeyCode.S))
		{
			if(isRecipient) {
				OnShowTeam1ReinforsmentEvent();
			} else {
				OnShowTeam2ReinforsmentEvent();
			}
		}
		if(Input.GetKeyDown(KeyCode.R))
		{
			if(isRecipient) {
				OnShowTeam2ReinforsmentEvent();
			} else {
				OnShowTeam1ReinforsmentEvent();
			}
		}
		if(Input.GetKeyDown(KeyCode.O))
		{
			if(isRecipient) {
				ShowUserInfoPopup(Team.TEAM_1, team1Label.transform.position);
			} else {
				ShowUserInfoPopup(Team.TEAM_2, team2Label.transform.position);
			}
		}
		if(Input.GetKeyDown(KeyCode.I))
		{
			if(GameController.Instance.SelectedUnit != null) {
				ActivateCardInfo(GameController.Instance.SelectedUnit);
			} else if(GameController.Instance.SelectedCard != null) {
				ActivateCardInfo(GameController.Instance.SelectedCard);
			}
		}
		if(Input.GetKeyDown(KeyCode.P))
		{
			if(isRecipient) {
				ShowUserInfoPopup(Team.TEAM_2, team2Label.transform.position);
			} else {
				ShowUserInfoPopup(Team.TEAM_1, team1Label.transform.position);
			}
		}
		if(Input.GetKeyDown(KeyCode.Return) && buttonSubmit.GetComponent<BoxCollider>().enabled)
		{
			UIInput[] inputs = Instance.transform.parent.gameObject.GetComponentsInChildren<UIInput>(false);
			// Return does not submit while any text input under the HUD's parent has focus.
			if(inputs != null && Array.Find<UIInput>(inputs, input => input.isSelected) != null)
			{
				return;
			}
			SM_SubmitTurn();
		}
	}

	/// <summary>
	/// Resumes the hot-seat game paused by SM_DestroyBoardContent.
	/// </summary>
	public void SM_ClickOnBlackScreen()
	{
		GameController.Instance.IsPause = false;
		BlackScreen.SetActive(false);
		GameController.Instance.ContinueGame();
	}
	
	#region emits
	/// <summary>
	/// Slides the speech board to y 362 with its text transparent, then fades the text in once the
	/// slide ends.
	/// </summary>
	public void SM_ShowSpeechBoard(string text)
	{
		speechBoard.SetActive(true);
		speechBoard.GetComponentInChildren<UILabel>().alpha = 0f;
		speechBoard.GetComponentInChildren<UILabel>().text = Localization.Localize(text);
		TweenPosition.Begin(speechBoard, 0.2f, new Vector3(0, 362, -50));

		TweenPosition tween = speechBoard.GetComponent<TweenPosition>();
		tween.method = UITweener.Method.EaseOut;
		EventDelegate.Add(tween.onFinished, () => {TweenAlpha.Begin(speechBoard.GetComponentInChildren<UILabel>().gameObject, 0.2f, 1f);});
	}

	/// <summary>
	/// Slides the board up to y 520 and deactivates it when the tween finishes.
	/// </summary>
	public void SM_HideSpeechBoard()
	{ 
		TweenPosition tween = TweenPosition.Begin(speechBoard, 0.2f, new Vector3(0, 520, -50));
		tween.method = UITweener.Method.EaseIn;
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "SM_ResetSpeechBoardMarker";
	}
	
	public void SM_ResetSpeechBoardMarker()
	{ 
		speechBoard.SetActive(false);
	}

	/// <summary>
	/// Clears the speech board, turn balloon and taunts, then slides the result banner to y 227. In
	/// a challenge during the AI's turn, Won shows the AI win message and Lost shows victory.
	/// Otherwise Won is victory and Lost is the AI win message.
	/// </summary>
	public void SM_ShowGameStateLabel()
	{	
		SM_HideSpeechBoard();
		DestroyYourTurnSplash();
		IM_HideTaunt();
		CancelInvoke(Constants.RandomToast.InvokeMethodName);
		CancelInvoke(Constants.RandomToast.InvokeMethodNameNext);
		
		if(!gameStateLabel.activeInHierarchy) 
		{
			gameStateLabel.SetActive(true);
		}

		if(GameController.Instance.CurrentGameState == GameState.Won) 
		{
			if(GameController.gameMode != GameMode.Challenge || (GameController.gameMode == GameMode.Challenge && !GameController.Instance.IsAITurn))
			{
				gameStateLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("Label_Victory");
				gameStateLabel.GetComponentInChildren<UILabel>().color = GameSettings.Instance.ColorVictory;
				gameStateLabel.transform.Find("HallAndGlory").gameObject.SetActive(true);
			} 
			else 
			{
				gameStateLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("Label_AI_WinMessage");
				gameStateLabel.GetComponentInChildren<UILabel>().color = GameSettings.Instance.ColorDefeat;
				gameStateLabel.transform.Find("HallAndGlory").gameObject.SetActive(false);
			}
		} 
		else if(GameController.Instance.CurrentGameState == GameState.Lost) 
		{
			if(GameController.gameMode != GameMode.Challenge || (GameController.gameMode == GameMode.Challenge && !GameController.Instance.IsAITurn))
			{
				gameStateLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("Label_AI_WinMessage");
				gameStateLabel.GetComponentInChildren<UILabel>().color = GameSettings.Instance.ColorDefeat;
				gameStateLabel.transform.Find("HallAndGlory").gameObject.SetActive(false);
			} 
			else 
			{
				gameStateLabel.GetComponentInChildren<UILabel>().text = Localization.Localize("Label_Victory");
				gameStateLabel.GetComponentInChildren<UILabel>().color = GameSettings.Instance.ColorVictory;
				gameStateLabel.transform.Find("HallAndGlory").gameObject.SetActive(true);
			}
		}

		TweenPosition.Begin (gameStateLabel, 0.5f, new Vector3(0, 227, 0));
	}

	/// <summary>
	/// Slides the banner up to y 435, then shows the victory screen.
	/// </summary>
	public void SM_HideGameStateLabel(){
		TweenPosition tween = TweenPosition.Begin (gameStateLabel, 0.5f, new Vector3(0, 435, 0));
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = "SM_ShowVictoryScreen";
	}
	
	private void SM_HideGameState()
	{
		gameStateLabel.SetActive(false);
	}
	#endregion
	
	/// <summary>
	/// These pointer toggles do nothing for pointers not set in the inspector.
	/// </summary>
	public void SM_ShowUndoPointer() {
		if(undoPointer != null) {
			undoPointer.SetActive(true);
		}
	}
	
	public void SM_HideUndoPointer() {
		if(undoPointer != null) {
			undoPointer.SetActive(false);
		}
	}
	
	public void SM_ShowHelpPointer() {
		if(helpPointer != null) {
			helpPointer.SetActive(true);
		}
	}
	
	public void SM_HideHelpPointer() {
		if(helpPointer != null) {
			helpPointer.SetActive(false);
		}
	}
	
	public void SM_ShowSubmitPointer() {
		if(submitPointer != null) {
			submitPointer.SetActive(true);
		}
	}
	
	public void ShowAttackButtonPointer() {
		if(attackButtonPointer != null) {
			attackButtonPointer.SetActive(true);
		}
	}

	public void SM_HideSubmitPointer() {
		if(submitPointer != null) {
			submitPointer.SetActive(false);
		}
	}
	
	public void SM_ShowSwitchPointer() {
		if(switcherPointer != null)	{
			switcherPointer.SetActive(true);
		}
	}
	
	public void SM_HideSwitcherPointer() {
		if(switcherPointer != null) {
			switcherPointer.SetActive(false);
		}
	}
	
	/// <summary>
	/// Highlights a card for the tutorial. uid 0 means the first alive hand card. Otherwise it
	/// searches hand cards and extra cards in the deck or swap that have a view. It turns the
	/// highlight 90 degrees and centres the card's carousel item without firing its reposition
	/// callback.
	/// </summary>
	public void SM_RevealCard(int uid){
		
		if(uid == 0){
			GameController.Instance.CurrentDeck.GetAllAliveInHandCards()[0].viewObj.transform.Find("TweenTargetForSelectedState").gameObject.SetActive(true);
			return;
		}

		foreach(Card card in GameController.Instance.CurrentDeck.cards) {
			if((card.IsInHand || ((card.IsInDeck || card.IsInSwap) && card.IsExtra))) {
				if(card.GetUID() == uid && card.viewObj != null) {
					card.viewObj.transform.Find("TweenTargetForSelectedState").gameObject.SetActive(true);
					card.viewObj.transform.Find("TweenTargetForSelectedState").gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 90f);

					RoundItemController roundItem = card.viewObj.transform.parent.gameObject.GetComponent<RoundItemController>();
					if(roundItem != null)
					{
						roundItem.CallNextCallback = false;
						roundItem.carousel.SlideCarousel(roundItem);
					}
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// Removes the highlight added by SM_RevealCard, finding the card by the same rule.
	/// </summary>
	public void SM_HideRevealCard(int uid){
		
		if(uid == 0){
			GameController.Instance.CurrentDeck.GetAllAliveInHandCards()[0].viewObj.transform.Find("TweenTargetForSelectedState").gameObject.SetActive(false);
			return;
		}

		foreach(Card card in GameController.Instance.CurrentDeck.cards) {
			if((card.IsInHand || ((card.IsInDeck || card.IsInSwap) && card.IsExtra))) {
				if(card.GetUID() == uid && card.viewObj != null) {
					card.viewObj.transform.Find("TweenTargetForSelectedState").gameObject.SetActive(false);
					return;
				}
			}
		}
	}
	
	/// <summary>
	/// More than one new trophy opens the list popup; otherwise the single-trophy popup shows
	/// NewTrophies[0]. Both the content and the popup frame get callback as onCancel. Every new
	/// trophy is then sent to the event tracker.
	/// </summary>
	public void OnShowTrophiesPopup(Callback callback)
	{
		if(NetworkController.Instance.currentGame.NewTrophies.Length > 1)
		{
			GameObject popup = (GameObject) Instantiate(trophiesPopup);
			popup.GetComponentInChildren<TrophiesPopup>().onCancel = callback;
			popup.GetComponentInChildren<TrophiesPopup>().PreloadTrophies();

			popup.GetComponent<Popup>().onCancel = callback;

			PopupStack.Instance.AddPopUp(popup);
		}
		else
		{
			GameObject popup = (GameObject) Instantiate(oneTrophyPopup);
			popup.GetComponentInChildren<ProfileTrophyInfo>().onCancel = callback;
			popup.GetComponentInChildren<ProfileTrophyInfo>().SetData(NetworkController.Instance.currentGame.NewTrophies[0]);

			popup.GetComponent<Popup>().onCancel = callback;
			
			PopupStack.Instance.AddPopUp(popup);
		}

		foreach(TrophyDetails trophy in NetworkController.Instance.currentGame.NewTrophies)
		{
			KontagentEventTracker.Instance.Track(KontagentEventIDs.EVENT_ID_TROPHY,  new object[]{ trophy.trophyCode });
		}
	}

	/// <summary>
	/// No popup for a null response or an empty trophy list; neither popup gets a cancel callback
	/// here.
	/// </summary>
	private void OnShowGameOverMessage(GameResponse response)
	{
		if(response == null) {
			return;
		}

		if(response.NewTrophies.Length > 1)
		{
			GameObject popup = (GameObject) Instantiate(trophiesPopup);
			popup.GetComponentInChildren<TrophiesPopup>().PreloadTrophies(response.NewTrophies);
			
			PopupStack.Instance.AddPopUp(popup);
		}
		else if(response.NewTrophies.Length == 1)
		{
			GameObject popup = (GameObject) Instantiate(oneTrophyPopup);
			popup.GetComponentInChildren<ProfileTrophyInfo>().SetData(response.NewTrophies[0]);
			
			PopupStack.Instance.AddPopUp(popup);
		}
	}
	
	/// <summary>
	/// Refreshes the profile, then opens the victory screen with callback as its cancel action.
	/// </summary>
	public void OnShowVictoryScreen(Callback callback)		
	{
		NetworkController.Instance.UpdateProfile();
		
		GameObject popup = (GameObject) Instantiate(victoryScreen);
		popup.GetComponentInChildren<VictoryScreen1>().UpdateData();
		
		popup.GetComponent<Popup>().onCancel = callback;
		
		PopupStack.Instance.AddPopUp(popup);
	}

	/// <summary>
	/// Blitz games drop the saved turn-start time so it is not reused after the match. The zoom
	/// runs by name 0.8 s after the screen opens.
	/// </summary>
	private void SM_ShowVictoryScreen()			
	{
		NetworkController.Instance.UpdateProfile();

		if(GameController.IsInOnlineMode() && GameController.onlineGameMode == OnlineGameMode.Blitz)
		{
			PlayerPrefsExt.DeleteKey(Constants.BlitzExtension.TurnStartTime);
            PlayerPrefsExt.Save();
		}

		GameObject popup = (GameObject) Instantiate(victoryScreen);
		popup.GetComponentInChildren<VictoryScreen1>().UpdateData();

		Invoke("OnShowVictoryScreenZoom", 0.8F);

		PopupStack.Instance.AddPopUp(popup);
	}

	public void SM_SetActiveHelthPointer(Team team)
	{
		if(team == Team.TEAM_1) 
		{
			team1HelthPointer.SetActive(true);
		}
		else if(team == Team.TEAM_2)
		{
			team2HelthPointer.SetActive(true);
		}		
	}

	public void SM_UnActiveHelthPointer(Team team)
	{
		if(team == Team.TEAM_1) 
		{
			team1HelthPointer.SetActive(false);
		}
		else if(team == Team.TEAM_2)
		{
			team2HelthPointer.SetActive(false);
		}
	}

	/// <summary>
	/// Pulses the submit button between scale 1 and 1.15, 0.5 s each way. An already running pulse
	/// is left alone, so Update can call this every frame without restarting it.
	/// UnRescheduleReinforsment resets the scale to 1 and disables the pulse.
	/// </summary>
	public void RescheduleReinforsment ()
	{
		if(submitContainer == null) {
			return;
		}

		if(submitContainer.GetComponent<TweenScale>() != null && submitContainer.GetComponent<TweenScale>().enabled) {
			return;
		}

		TweenScale.Begin(submitContainer.gameObject, 0.5f, new Vector3(1.15f, 1.15f, 1f));
		submitContainer.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
	}

	public void UnRescheduleReinforsment ()
	{
		if(submitContainer == null) {
			return;
		}

		if(submitContainer.GetComponent<TweenScale>() != null) {
			submitContainer.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			submitContainer.GetComponent<TweenScale>().enabled = false;
		}
	}

	/// <summary>
	/// Same pulse and reset for the deck switcher button.
	/// </summary>
	public void RescheduleSwitchDeck() 
	{
		if(switcherButton == null) {
			return;
		}
		
		if(switcherButton.GetComponent<TweenScale>() != null && switcherButton.GetComponent<TweenScale>().enabled) {
			return;
		}
		
		TweenScale.Begin(switcherButton.gameObject, 0.5f, new Vector3(1.15f, 1.15f, 1f));
		switcherButton.GetComponent<TweenScale>().style = UITweener.Style.PingPong;
	}
	
	public void UnRescheduleSwitchDeck()
	{
		if(switcherButton == null) {
			return;
		}
		
		if(switcherButton.GetComponent<TweenScale>() != null) {
			switcherButton.gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
			switcherButton.GetComponent<TweenScale>().enabled = false;
		}
	}

	/// <summary>
	/// Cancelling the form closes the top popup and sends "SM_RevertFormClosed".
	/// </summary>
	public void OnShowRevertForm()
	{
		GameObject popup = (GameObject) Instantiate ((ResourcesHelper.Load("Prefabs/ConfirmSimple", typeof(GameObject)) as GameObject));
		
		Popup p = popup.GetComponent<Popup>();
		p.onCancel = OnCloseRevertForm;

		PopupStack.Instance.AddPopUp(popup);
	}

	private static void OnCloseRevertForm()
	{
		PopupStack.Instance.ClosePopUp();
		ar.SendEvent("SM_RevertFormClosed");
	}

	/// <summary>
	/// Dims every sprite of the chat and help buttons except the button's tween target to alpha
	/// 0.5, or restores alpha 1, and turns their colliders and buttons off or on.
	/// </summary>
	public void SetChatAndHelpButtonActive (bool on)
	{
		foreach(UISprite sprite in chatButton.GetComponentsInChildren<UISprite>()) {
			if(sprite.gameObject != chatButton.GetComponent<UIButton>().tweenTarget) {
				Color col = sprite.color;
				col.a = on ? 1f : .5f;
				sprite.color = col;
			}
		}
		foreach(UISprite sprite in helpButton.GetComponentsInChildren<UISprite>()) {
			if(sprite.gameObject != helpButton.GetComponent<UIButton>().tweenTarget) {
				Color col = sprite.color;
				col.a = on ? 1f : .5f;
				sprite.color = col;
			}
		}
		chatButton.GetComponent<BoxCollider>().enabled = on;
		helpButton.GetComponent<BoxCollider>().enabled = on;
		chatButton.GetComponent<UIButton>().enabled = on;
		helpButton.GetComponent<UIButton>().enabled = on;
	}

	/// <summary>
	/// Online, the "own" deck button goes on the side matching team1 or team2 in UpdateLablesData,
	/// with the matching help text. Both buttons are then shown or hidden together according to the
	/// flag.
	/// </summary>
	public void SetReinforcmentType(bool spyglassIsFirst)
	{
		if(GameController.IsInOnlineMode())
		{
			reinforcment1Button.spriteName = NetworkController.Instance.currentGame.isInitiator ? "button_view_deck_own_big" : "button_view_deck_enemy_big";
			reinforcment2Button.spriteName = NetworkController.Instance.currentGame.isInitiator ? "button_view_deck_enemy_big" : "button_view_deck_own_big";

			reinforcment1Button.MakePixelPerfect();
			reinforcment2Button.MakePixelPerfect();
			reinforcment1Button.GetComponentInParent<ControllInfo>().controlConfig = NetworkController.Instance.currentGame.isInitiator ? userReinforsmentHelp : spyglassReinforsmentHelp;
			reinforcment2Button.GetComponentInParent<ControllInfo>().controlConfig = NetworkController.Instance.currentGame.isInitiator ? spyglassReinforsmentHelp : userReinforsmentHelp;
		}

		reinforcment1Button.transform.parent.gameObject.SetActive(spyglassIsFirst);
		reinforcment2Button.transform.parent.gameObject.SetActive(spyglassIsFirst);
	}

	/// <summary>
	/// During a real-time replay it shows the opponent's extra panel instead. Otherwise it raises
	/// the carousel to y 382 and drops the hand 200, once per opening.
	/// </summary>
	public void SM_ShowExtraPanel()
	{
		if(isExtraPanelOpened && !GameController.Instance.IsRealTimeReplaying)
		{
			return;
		}

		if(!GameController.Instance.IsRealTimeReplaying)
		{
			isExtraPanelOpened = true;

			GameObject obj = carousel.transform.parent.parent.gameObject;
			carousel.transform.parent.gameObject.SetActive(true);
			TweenPosition.Begin(obj, 0.3f, new Vector3(obj.transform.localPosition.x, 382f, 0f));
			obj.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;

			Hashtable hashtable = new Hashtable();
			hashtable.Add(iT.MoveTo.ignoretimescale, true);
			hashtable.Add(iT.MoveTo.y, positionYSlots - 200);
			hashtable.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutQuad);
			hashtable.Add(iT.MoveTo.time, 0.3f);
			iTween.MoveTo(slotsObject, hashtable);
		}
		else
		{
			ShowOpponentExtraPanel();
		}
	}

	/// <summary>
	/// The extra button is enabled while any extra card has Counter &gt; 0. The blocker slides over
	/// the carousel when the game's extra-card limit is reached, protocolVersion is below 5233,
	/// extras are disabled or no extra cards remain. Otherwise it rests 120 below. Its text is
	/// Empty when no cards remain, else NotAvailable when extras are disabled, else LimitReached.
	/// </summary>
	private void UpdateExtraCardBlocker()
	{
		Card[] extraCards = GameController.Instance.CurrentDeck.cards.FindAll(card => card.IsExtra && card.Counter > 0).ToArray();
		int count = extraCards.Length;

		if(count > 0)
		{
			switcher.EnableExtraButton();
		}
		else
		{
			switcher.DisableExtraButton();
		}

		if(GameController.Instance.countUsedExtraCard >= NetworkController.Instance.currentGame.maxExtraCardsCount || NetworkController.Instance.currentGame.protocolVersion < 5233 || NetworkController.Instance.currentGame.extraCardsEnabled == 0 || count == 0)
		{
			TweenPosition.Begin(extraCardBlocker.transform.parent.gameObject, 0.2f, Vector3.zero);
		}
		else
		{
			TweenPosition.Begin(extraCardBlocker.transform.parent.gameObject, 0.2f, new Vector3(0f, -120f, 0f));
		}

		if(extraCardBlocker.gameObject.activeInHierarchy)
		{
			if(NetworkController.Instance.currentGame.extraCardsEnabled == 0)
			{
				extraCardBlocker.text = Localization.Localize("Label_ExtraCards_NotAvailable");
			}
			else
			{
				extraCardBlocker.text = Localization.Localize("Label_ExtraCards_LimitReached");
			}

			if(count == 0)
			{
				extraCardBlocker.text = Localization.Localize("Label_ExtraCards_Empty");
			}
		}
	}

	/// <summary>
	/// During a real-time replay it brings the opponent's hand back instead. Otherwise it lowers
	/// the carousel to -382 and returns the hand to rest.
	/// </summary>
	public void SM_HideExtraPanel()
	{
		if(!isExtraPanelOpened && !GameController.Instance.IsRealTimeReplaying)
		{
			return;
		}

		if(!GameController.Instance.IsRealTimeReplaying)
		{
			isExtraPanelOpened = false;

			GameObject obj = carousel.transform.parent.parent.gameObject;
			carousel.transform.parent.gameObject.SetActive(true);
			TweenPosition.Begin(obj, 0.3f, new Vector3(obj.transform.localPosition.x, -382f, 0f));
			obj.GetComponent<TweenPosition>().method = UITweener.Method.EaseOut;

			Hashtable hashtable = new Hashtable();
			hashtable.Add(iT.MoveTo.ignoretimescale, true);
			hashtable.Add(iT.MoveTo.y, positionYSlots);
			hashtable.Add(iT.MoveTo.easetype, iTween.EaseType.easeOutQuad);
			hashtable.Add(iT.MoveTo.time, 0.3f);
			iTween.MoveTo(slotsObject, hashtable);
		}
		else
		{
			ShowOpponentHand(null);
		}
	}

	public void SetOpponentData(PreferencesResponse data)
	{
		CurrentOpponentData = data;
	}
	
	/// <summary>
	/// In online timed modes, a value between 1 and turnTimeout on a started timer shows the
	/// countdown label. The hourglass fill is TurnTimer / turnTimeout, so 30 of 60 gives 0.5, and a
	/// value of 0 gives 0. On the player's turn the tick starts once TurnTimer reaches 11 or less.
	/// </summary>
	private void OnTurnTimerDidChange(int value)
	{
		if(GameController.IsInOnlineMode() 
           && GameController.onlineGameMode != OnlineGameMode.None
           && GameController.Instance != null) 
		{
			if(Utils.IsBetween(value, 1, NetworkController.Instance.currentGame.turnTimeout) && GameController.Instance.IsTurnTimerStarted)
			{
				ReplayCameraSprite.SetActive(false);
				SpinnerWaitingBlitz.SetActive(false);
				labelBlitzTimer.gameObject.SetActive(true);
			}

			if(labelBlitzTimer == null || labelBlitzTimer.transform.parent.gameObject == null || labelBlitzTimer.transform.parent.transform.Find("HourglassAnimated") == null || labelBlitzTimer.transform.parent.transform.Find("HourglassAnimated").GetComponent<UISprite>() == null)
			{
				return;
			}

			labelBlitzTimer.transform.parent.transform.Find("HourglassAnimated").GetComponent<UISprite>().fillAmount = value != 0 ? (float)GameController.Instance.TurnTimer/NetworkController.Instance.currentGame.turnTimeout : 0;

			labelBlitzTimer.text = value.ToString();

			ClockDeckHandle();
			 
			if(GameController.Instance.TurnTimer <= timerSoundTime && timerNowSoundObject == null && GameController.Instance.TurnTimer != 0 && GameController.IsPlayerTurn()) 
			{
				Sound s = new Sound(timerSound);
				s.Loop = true;
				timerNowSoundObject = SoundManager.Instance.PlaySound(s, timerSoundTime);
			}
		}
	}

	public void PlayBlitzTimerSound ()
	{
	}

	/// <summary>
	/// Pausing stops the tick; OnTurnTimerDidChange starts it again at the next update under the
	/// threshold, since timerNowSoundObject is then null.
	/// </summary>
	private void OnPauseBlitzTimerDidChange(bool paused)
	{
		if(paused && timerNowSoundObject != null)
		{
			Destroy(timerNowSoundObject);
		}
		else if(!paused && timerNowSoundObject == null && GameController.IsPlayerTurn() && !GameController.Instance.IsWaitingForOpponent())
		{
			PlayBlitzTimerSound();
		}
	}

	private void OnHideYourTurnSplash()
	{
		DestroyYourTurnSplash();
	}

	/// <summary>
	/// Blitz only; other modes keep their indicators.
	/// </summary>
	private void HideBlitzIndicators()
	{
		if(!GameController.IsInOnlineMode() || GameController.IsInOnlineMode() && GameController.onlineGameMode != OnlineGameMode.Blitz)
		{
			return;
		}

		BlitzIndicatorsFalseSwitching(false, false);
	}

    #region alpha timer
	/// <summary>
	/// on scales both timers in from zero at alpha 1, shows "thinking" when done and returns the
	/// timer label from y 200 to 0. Off fades the timers out, then shrinks and deactivates them,
	/// and parks the label at y 200. Scale zero or one and y 200 are the markers used to tell
	/// hidden from shown. The spinner follows pause unless a switch has happened, and the versus
	/// icons show only while off.
	/// </summary>
	private void BlitzIndicatorsFalseSwitching(bool on, bool pause)
	{
		if(!on)
		{
			if(TimerLeft.activeInHierarchy || TimerLeft.transform.localScale == Vector3.one)
			{
				TweenAlpha.Begin(TimerLeft, 0.2f, 0.0f);
				EventDelegate.Add(TimerLeft.GetComponent<TweenAlpha>().onFinished, () => { TimerLeft.transform.localScale = Vector3.zero; TimerLeft.SetActive(false); }, true);
			}
			if(TimerRight.activeInHierarchy || TimerRight.transform.localScale == Vector3.one)
			{
				TweenAlpha.Begin(TimerRight, 0.2f, 0.0f);
				EventDelegate.Add(TimerRight.GetComponent<TweenAlpha>().onFinished, () => { TimerRight.transform.localScale = Vector3.zero; TimerRight.SetActive(false); }, true);
			}
			if(labelBlitzTimer.transform.parent.localPosition == Vector3.zero)
			{
				TweenPosition.Begin(labelBlitzTimer.transform.parent.gameObject, 0.2f, new Vector3(0, 200, 0));
				EventDelegate.Add(labelBlitzTimer.transform.parent.gameObject.GetComponent<TweenPosition>().onFinished, () => { labelBlitzTimer.gameObject.SetActive(false); }, true);
			}
		}

		if(on)
		{
			if(TimerLeft.activeInHierarchy == false || TimerLeft.transform.localScale == Vector3.zero)
			{
				if(TimerLeft.GetComponent<TweenAlpha>() != null)
				{
					TimerLeft.GetComponent<TweenAlpha>().enabled = false;
				}

				TimerLeft.SetActive(on);
				TimerLeft.GetComponent<UIWidget>().alpha = 1.0f;

				TweenScale tweenScale = TweenScale.Begin(TimerLeft, 0.15f, Vector3.one);
				tweenScale.method = UITweener.Method.EaseIn;
				
				EventDelegate.Add(tweenScale.onFinished, () => { TimerLeft.GetComponentInChildren<UILabel>().text = Localization.Localize("thinking"); }, true);
			}
			if(TimerRight.activeInHierarchy == false || TimerRight.transform.localScale == Vector3.zero)
			{
				if(TimerRight.GetComponent<TweenAlpha>() != null)
				{
					TimerRight.GetComponent<TweenAlpha>().enabled = false;
				}

				TimerRight.SetActive(on);
				TimerRight.GetComponent<UIWidget>().alpha = 1.0f;
				TweenScale tweenScale = TweenScale.Begin(TimerRight, 0.15f, Vector3.one);
				tweenScale.method = UITweener.Method.EaseIn;
				EventDelegate.Add(tweenScale.onFinished, () => { TimerRight.GetComponentInChildren<UILabel>().text = Localization.Localize("thinking"); }, true);
			}
			if(labelBlitzTimer.transform.parent.localPosition.y == 200)
			{
				labelBlitzTimer.transform.parent.gameObject.SetActive(on);
				Hashtable ht = new Hashtable();
				ht.Add(iT.MoveTo.y, 0);
				ht.Add(iT.MoveTo.time, 0.2f);
				ht.Add(iT.MoveTo.ignoretimescale, true);
				iTween.MoveTo(labelBlitzTimer.transform.parent.gameObject, ht);
			}
		}

		ClockLeft.SetActive(on);
		ClockRight.SetActive(on);
		if(isBlitzSwitched)
		{
			SpinnerWaitingBlitz.SetActive(false);
		}
		else
		{
			SpinnerWaitingBlitz.SetActive(pause);
		}
		labelBlitzTimer.gameObject.SetActive(!pause);

		versusIconsSwitcher.gameObject.SetActive(!on);
	}
    #endregion

	/// <summary>
	/// Marks the blitz switch, shows the replay camera and gives the player's own side their total
	/// time left. The opponent's side restarts at "thinking". The hourglass is emptied.
	/// </summary>
	public void BlitzDidSwitch ()
    {
        isBlitzSwitched = true;

		bool isInitiator = NetworkController.Instance.currentGame.isInitiator;

		ClockLeft.SetActive(!isInitiator);
		ClockRight.SetActive(isInitiator);
		ReplayCameraSprite.SetActive(true);
		SpinnerWaitingBlitz.SetActive(false);
		labelBlitzTimer.gameObject.SetActive(false);
		currentTeamColorSprite.color = TeamHelper.GetTeamColor(GameController.Instance.OpponentsTeam);

		System.TimeSpan ts = System.TimeSpan.FromSeconds(GameController.Instance.GameTimeLeft);
		string everaleTimeLeft = string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);

		TimerRight.SetActive(true);
		TimerLeft.SetActive(true);
		TimerRight.GetComponent<UIWidget>().alpha = 1.0f;
		TimerLeft.GetComponent<UIWidget>().alpha = 1.0f;

		if(NetworkController.Instance.currentGame.isInitiator) 
		{
			TimerLeft.GetComponentInChildren<UILabel>().text = everaleTimeLeft;
			TimerRight.transform.localScale = Vector3.zero;
			TimerRight.GetComponentInChildren<UILabel>().text = Localization.Localize("thinking");
			TweenScale.Begin(TimerRight, 0.15f, Vector3.one).method = UITweener.Method.EaseIn;
		}
		else
		{
			TimerRight.GetComponentInChildren<UILabel>().text = everaleTimeLeft;
			TimerLeft.transform.localScale = Vector3.zero;
			TimerLeft.GetComponentInChildren<UILabel>().text = Localization.Localize("thinking");
			TweenScale.Begin(TimerLeft, 0.15f, Vector3.one).method = UITweener.Method.EaseIn;
		}

		labelBlitzTimer.transform.parent.transform.Find("HourglassAnimated").GetComponent<UISprite>().fillAmount = 0;
	}

	public void OnAppMinimized(int pasuedAppMiliseconds)
	{
	}

	/// <summary>
	/// The integer Random.Range excludes its maximum, so the first taunt is scheduled after exactly
	/// 2 s.
	/// </summary>
	public void StartRandomTaunts()
	{
		Invoke(Constants.RandomToast.InvokeMethodName, UnityEngine.Random.Range(2, 3));
	}

	public void StopRandomTaunts()
	{
		CancelInvoke(Constants.RandomToast.InvokeMethodName);
		CancelInvoke(Constants.RandomToast.InvokeMethodNameNext);
	}

	/// <summary>
	/// Picks taunt 0 to 9, differing from the last one, and shows it on the opponent's timer side:
	/// the right one for the initiator. The next method runs 3 s later.
	/// </summary>
	public void IM_ShowRandomTaunt()
	{
		int rand = UnityEngine.Random.Range(0, 10);

		while(rand == lastRandPhraseNumber) {
			rand = UnityEngine.Random.Range(0, 10);
		}
		lastRandPhraseNumber = rand;

		if(NetworkController.Instance.currentGame.isInitiator)
		{
			TimerRight.SetActive(true);
			TimerRight.GetComponent<UIWidget>().alpha = 1.0f;
			TimerRight.GetComponentInChildren<UILabel>().text = Localization.Localize(Constants.RandomToast.Text + rand.ToString());
			TweenScale.Begin(TimerRight, 0.15f, Vector3.one).method = UITweener.Method.EaseIn;
		} 
		else 
		{
			TimerLeft.SetActive(true);
			TimerLeft.GetComponent<UIWidget>().alpha = 1.0f;
			TimerLeft.GetComponentInChildren<UILabel>().text = Localization.Localize(Constants.RandomToast.Text + rand.ToString());
			TweenScale.Begin(TimerLeft, 0.15f, Vector3.one).method = UITweener.Method.EaseIn;
		}

		Invoke(Constants.RandomToast.InvokeMethodNameNext, UnityEngine.Random.Range(3, 4));
	}

	/// <summary>
	/// Blitz only; it fades the taunt out and schedules the next taunt 4 s later, so taunts keep
	/// cycling until StopRandomTaunts or SM_ShowGameStateLabel cancels them.
	/// </summary>
	public void IM_HideTaunt()
	{
		if(!GameController.IsInOnlineMode() 
		   || GameController.onlineGameMode != OnlineGameMode.Blitz) 
			return;

		if(NetworkController.Instance.currentGame.isInitiator) 
		{
			TweenAlpha tweenAlpha = TweenAlpha.Begin(TimerRight, 0.2f, 0.0f);
			EventDelegate.Add(tweenAlpha.onFinished, () => { TimerRight.transform.localScale = Vector3.zero; TimerRight.SetActive(false); }, true);
		} 
		else 
		{
			TweenAlpha tweenAlpha = TweenAlpha.Begin(TimerLeft, 0.2f, 0.0f);
			EventDelegate.Add(tweenAlpha.onFinished, () => { TimerLeft.transform.localScale = Vector3.zero; TimerLeft.SetActive(false); }, true);
		}
            
		Invoke(Constants.RandomToast.InvokeMethodName, UnityEngine.Random.Range(4, 5));
	}

	/// <summary>
	/// At most one new-version popup exists at a time; a later event does nothing while it lives.
	/// </summary>
	private void ShowNewVersionPopup()
	{
		if(newVersionPopupInstance == null)
		{
			newVersionPopupInstance = (GameObject) Instantiate (newVersionAvailablePopup);
			PopupStack.Instance.AddPopUp(newVersionPopupInstance);
		}
	}
	
	private void OnPreferencesCashed(PreferencesResponse[] data)
	{
		NetworkController.Instance.UpdatePreferences();
	}

	/// <summary>
	/// The pause popup opens only when no sliding popup is already open.
	/// </summary>
	private void OnEventPopupMenu()
	{
		if(!SlidingPopup.IsAnyPopupOpened && !pausePopup.isOpened)
		{
			pausePopup.OpenPopup();
		}
	}

	/// <summary>
	/// The flag keeps a second confirm from opening until the first is answered; OK marks the exit
	/// and quits the app.
	/// </summary>
	private void ScheduleToExitGame()
	{
		if(ExitConfirmPopupOpened == false)
		{
			ExitConfirmPopupOpened = true;
			// Show exit game confirm popup
			PopupStack.Instance.ShowConfirmPopup(Constants.ConfirmId.BuckButtonConfirmId, OnExitConfirmPopupCanceled, OnExitConfirmPopupOk);
		}
	}

	private void OnExitConfirmPopupCanceled()
	{
		ExitConfirmPopupOpened = false;
	}

	private void OnExitConfirmPopupOk()
	{
		ExitConfirmPopupOpened = false;
		PopupStack.Instance.isGameExit = true;
		Application.Quit();
	}

	#region Match controls

	/// <summary>
	/// True between LockInput and UnlockInput: the game is playing a step out (the AI's turn, a
	/// replay) and takes no input from the player.
	/// </summary>
	private static bool inputLocked = false;

	/// <summary>
	/// Static, so the lock holds across the HUD instance; OnDestroy clears it.
	/// </summary>
	public static void LockInput()
	{
		inputLocked = true;
	}

	public static void UnlockInput()
	{
		inputLocked = false;
	}

	/// <summary>
	/// Turns the player's turn controls (submit, undo, switcher, chat and help) on or off.
	/// </summary>
	public void SetControlsActive(bool active)
	{
		// Switch and undo are guarded for missing objects or colliders; the submit button is not.
		buttonSubmit.isEnabled = active;
		if(undoButton != null && undoButton.GetComponent<BoxCollider>() != null) {
			undoButton.GetComponent<BoxCollider>().enabled = active;
		}
		if(switcherButton != null && switcherButton.GetComponent<BoxCollider>() != null) {
			switcherButton.GetComponent<BoxCollider>().enabled = active;
		}
		SetChatAndHelpButtonActive(active);
	}

	/// <summary>
	/// The undo button shows only while the last action of the player's turn can be undone.
	/// </summary>
	public void UpdateUndoButton()
	{
		undoButton.SetActive(GameController.Instance.CanUndoLastAction());
	}

	/// <summary>
	/// The popup that opens a tutorial or a challenge; its picture follows the game mode.
	/// </summary>
	public void MessageWindowPopup()
	{
		// Loads the tutorial/challenge intro prefab from ResourcesPath and pushes it on the popup
		// stack.
		GameObject popup = (GameObject) Instantiate(ResourcesHelper.Load(ResourcesPath.TUTORIALS_CHALLENGES, typeof(GameObject)) as GameObject);
		PopupStack.Instance.AddPopUp(popup);
	}

	/// <summary>
	/// The help page on the camera's controls.
	/// </summary>
	public GameObject cameraControlsHelpPrefab;

	public void ShowCameraControlsHelp()
	{
		GameObject popup = (GameObject) Instantiate(cameraControlsHelpPrefab);
		PopupStack.Instance.AddPopUp(popup);
	}
	#endregion

	#region Tutorial panels

	/// <summary>
	/// Tutorial help pages and their small previews, by the index the tutorial gives (0 is never
	/// shown). Showing one hides the others.
	/// </summary>
	public GameObject[] helpPanels = new GameObject[0];
	public GameObject[] previewPanels = new GameObject[0];

	public void ShowHelpPanel(int index)
	{
		ShowOnePanel(helpPanels, index);
	}

	public void ShowPreviewPanel(int index)
	{
		ShowOnePanel(previewPanels, index);
	}

	/// <summary>
	/// Only panels[index] stays active. With 4 panels and index 2, panels 0, 1 and 3 are hidden; an
	/// index outside the array hides them all. Null entries are skipped.
	/// </summary>
	private static void ShowOnePanel(GameObject[] panels, int index)
	{
		for(int i = 0; i < panels.Length; i++) {
			if(panels[i] != null) {
				panels[i].SetActive(i == index);
			}
		}
	}

	/// <summary>
	/// Takes the black blocking screen away so the pointed-at button can be pressed.
	/// </summary>
	public void TurnOnHideBlocking()
	{
		// Hides the black screen.
		BlackScreen.SetActive(false);
	}

	/// <summary>
	/// Tints the switcher button: green while the tutorial asks for a switch, white otherwise.
	/// </summary>
	public void SetGoodPolygonColor()
	{
		SetSwitcherButtonColor(Color.green);
	}

	public void SetNormalPolygonColor()
	{
		SetSwitcherButtonColor(Color.white);
	}

	private void SetSwitcherButtonColor(Color color)
	{
		// Tints the first sprite under the switcher button; nothing happens if there is no button
		// or sprite.
		UISprite sprite = switcherButton != null ? switcherButton.GetComponentInChildren<UISprite>() : null;
		if(sprite != null) {
			sprite.color = color;
		}
	}
	#endregion
}

// Names of the events the scripts send and listen to through the event bus (EventBus and its other names).

public static class EventNames
{
	public const string OnActionRandomizeFirstTurnEnd = "OnActionRandomizeFirstTurnEnd";
	public const string OnActionsSubmitEnd = "OnActionsSubmitEnd";
	// A won or lost match: the HUD's Victory/Defeat banner.
	public const string OnBattleIsDone = nameof(GameEvents.SM_ShowGameStateLabel);
	public const string OnBattleReset = "OnBattleReset";
	public const string OnCanNotUndo = "OnCanNotUndo";
	public const string OnCardSelect = "OnCardSelect";
	public const string OnChallengeSelect = "OnChallengeSelect";
	public const string OnCheckCurrentGameFailed = "OnCheckCurrentGameFailed";
	/// <summary>Sent when a tutorial or challenge is won: the tutorial-completed event GUIController hears.</summary>
	public const string OnCloseEndGamePopup = Constants.EventTutorialCompleted;
	/// <summary>A poll of the current game answered with a change (NetworkController.OnEnterInCurrentGame sends NET_GAME_UPDATE).</summary>
	public const string OnCurrentGameReceived = "NET_GAME_UPDATE";
	// The game state changed: the HUD (GameEvents.SM_GameStateDidChange) and the units (EventId.OnGameStateChanged) hear it.
	public const string OnCurrentGameStateChange = nameof(GameEvents.SM_GameStateDidChange);
	public const string OnDailyQuestsCompleted = Constants.EventCreateTutorialCompletedBuyCardsPopup;
	public const string OnDeselectCard = TutorialConstants.TUTORIAL_EVENT_ON_DESELECT_CARD;
	public const string OnDeselectCardR = "OnDeselectCardR";
	public const string OnExtraCardsRefresh = nameof(GameEvents.SM_ReinforcementsDidAvailabelChange);
	public const string OnForceDamageReplayed = "OnForceDamageReplayed";
	public const string OnGameActionApplied = "OnGameActionApplied";
	public const string OnGameListReceived = EventConstants.LOBBY_GET_GAMES_COMPLETE;
	public const string OnGamePauseStateChange = "OnGamePauseStateChange";
	/// <summary>The game asked again for its moves answered (NetworkController.ReplayGame's answer, NET_GAME_OPEN).</summary>
	public const string OnGameResponseReceived = "NET_GAME_OPEN";
	/// <summary>The current game as the server answered it applied (NetworkController.OnCurrentGameResponse sends NET_GAME_OPENED).</summary>
	public const string OnGameWasCheked = "NET_GAME_OPENED";
	public const string OnGetDallyQuests = Consts.DAILY_QUESTS_RESPONCE;
	public const string OnHaveNotActionsForUndo = "OnHaveNotActionsForUndo";
	public const string OnInterstitialClosed = "OnInterstitialClosed";
	// A submitted move refused as expired (NetworkController.OnMove): the turn is undone.
	public const string OnInterstitialLoadFinished = "NET_GAME_MOVE_EXPIRED";
	public const string GridLoaded = "GridLoaded";
	public const string OnLoadNextTurn = "OnLoadNextTurn";
	public const string OnMapSaved = "OnMapSaved";
	// The turn ended by its time: the HUD hides the blitz timers.
	public const string OnMaximumTurnTimerReached = nameof(GameEvents.SM_StopTurnTimer);
	public const string OnModeratorGive = "OnModeratorGive";
	public const string OnMoveBlitzResponseReceive = "OnMoveBlitzResponseReceive";
	public const string OnRealTimeReplayStarts = "OnRealTimeReplayStarts";
	public const string OnReplayAction = "OnReplayAction";
	public const string OnReplayStarts = "OnReplayStarts";
	public const string OnSelectCard = TutorialConstants.TUTORIAL_EVENT_ON_SELECT_CARD;
	// The games list answered unchanged (NetworkController.OnGamesList).
	public const string OnSelectCellArrow = "NET_SERVER_NOTUPDATE";
	public const string OnSelectedCardChange = MessageType.OnCardSelected;
	// The current game answered as expired (NetworkController.OnCurrentGameResponse): it is loaded again.
	public const string OnShowCustomAd = "NET_GAME_EXPIRED";
	// A finished online game's rewards: the HUD's victory screen with the reward's experience and rating.
	public const string OnShowRewards = nameof(GameEvents.IM_ShowVictoryScreen);
	public const string OnSubmitCanceled = "OnSubmitCanceled";
	public const string OnTeamSwap = EventId.OnTurnSwitched;
	public const string OnToNextTutorialSelect = "OnToNextTutorialSelect";
	public const string OnTurnEnds = EventId.OnTurnEnded;
	// A turn's start after any replay: the HUD deals the hand into its slots and draws the extra panel (its deck in each mode).
	public const string OnTurnReady = nameof(GameEvents.SM_SwapCardIsAvailableDidChange);
	// The turn's start, the end of a replayed turn and its team swap: the units' knockout count (EventId).
	public const string OnTurnStarts = EventId.OnTurnStarted;
	// The blitz turn timer's seconds: the HUD's countdown.
	public const string OnTurnTimerChanged = nameof(GameEvents.IM_TurnTimerDidChange);
	public const string OnTurnTimerPausedChanged = nameof(GameEvents.SM_PauseBlitzTimer);
	public const string OnTurnTimerStarted = "OnTurnTimerStarted";
	public const string OnUndoLastAction = "OnUndoLastAction";
	public const string OnUnitDie = "OnUnitDie";
	public const string OnUnitDying = "unitOnDeath";
	public const string OnUnitMouseExit = "OnUnitMouseExit";
	public const string OnUnitMouseOver = "OnUnitMouseOver";
	public const string OnUnitMove = "OnUnitMove";
	public const string OnUnitSelect = "OnUnitSelect";
	public const string OnViralitiPopupClosed = "OnViralitiPopupClosed";
	public const string OnWelcomeMesageClosed = "OnWelcomeMesageClosed";
}

public static class EventConstants
{
	public const string BLITZ_LEVEL_UP_BUTTON_TAPPED = "BLITZ_LEVEL_UP_BUTTON_TAPPED";
	public const string BLITZ_RANDOM_POPUP_LOADED = "BLITZ_RANDOM_POPUP_LOADED";
	// The opponent's real-time move pushed as "[blitz_start]" reaches GameController as a blitz move's answer.
	public const string BLITZ_START_MOVE = EventNames.OnMoveBlitzResponseReceive;
	public const string BLITZ_TYPE1_BUTTON_TAPPED = "BLITZ_TYPE1_BUTTON_TAPPED";
	public const string BLITZ_TYPE2_BUTTON_TAPPED = "BLITZ_TYPE2_BUTTON_TAPPED";
	public const string BLITZ_WHAT_HAPPENS_BUTTON_TAPPED = "BLITZ_WHAT_HAPPENS_BUTTON_TAPPED";
	// A card clicked (Card.SM_OnCardClick).
	public const string CARD_CLICKED = EventNames.OnCardSelect;
	public const string CARD_DRAW_START = "CARD_DRAW_START";
	// The blitz cheat check's reports to the opponent (WebSocketController) follow the match's own events:
	// a card used on a tile, a card selected or clicked, an action applied, the battle's end, the turn
	// timer's start and its maximum reached.
	public const string CARD_PLACED = MessageName.ON_CARD_USED;
	public const string CARD_REVEALED_UNPLACED = "CARD_REVEALED_UNPLACED";
	public const string CARD_SELECTED = EventNames.OnSelectCard;
	public const string COIN_SHOWER_EXIT_FROM_LEFT = "COIN_SHOWER_EXIT_FROM_LEFT";
	public const string COIN_SHOWER_EXIT_FROM_RIGHT = "COIN_SHOWER_EXIT_FROM_RIGHT";
	public const string GAME_ACTION = EventNames.OnGameActionApplied;
	public const string GAME_OVER = EventNames.OnBattleIsDone;
	public const string GIFT_COLLECTED_SUCCESS = "GIFT_COLLECTED_SUCCESS";
	// A chat message pushed on the socket: the chat reads it as NetworkController's index answer.
	public const string INDEX_RESPONSE = "NET_INDEX";
	public const string INTRO_DESTROYED = "INTRO_DESTROYED";
	public const string LOBBY_FINISHED = "LOBBY_FINISHED";
	// NetworkController sends the lobby's games under this key.
	public const string LOBBY_GET_GAMES_COMPLETE = "NET_GAMES_UPDATE";
	public const string LOBBY_HIDE_LABELS = "LOBBY_HIDE_LABELS";
	public const string NEW_UNIT_Created = "NEW_UNIT_Created";
	// The push channel (re)connects when the player is signed in: at the start's login and each later one.
	public const string PLAYER_BACK_FROM_BACKGROUND = "NET_LOGGED_IN";
	// ... and disconnects when the player signs out.
	public const string PLAYER_IN_BACKGROUND = "NET_LOGOUT";
	// The player's preferences answered and saved (NetworkController.OnPreferences).
	public const string PLAYER_UPDATE_PREFERENCES = Consts.USER_SCORE_LOADED;
	public const string RELEASE_DRAGGED_CARD = "RELEASE_DRAGGED_CARD";
	public const string RESEND_SHARED_ACTION_DEATH = "RESEND_SHARED_ACTION_DEATH";
	public const string RESEND_SHARED_ACTION_DOUBLE = "RESEND_SHARED_ACTION_DOUBLE";
	public const string RESEND_SHARED_ACTION_EMPTY = "RESEND_SHARED_ACTION_EMPTY";
	public const string RESEND_SHARED_ACTION_FREEZE = "RESEND_SHARED_ACTION_FREEZE";
	public const string RESEND_SHARED_ACTION_LOCK = "RESEND_SHARED_ACTION_LOCK";
	public const string RESEND_SHARED_ACTION_PLUS_COUNT = "RESEND_SHARED_ACTION_PLUS_COUNT";
	public const string RESEND_SHARED_ACTION_REPLAY = "RESEND_SHARED_ACTION_REPLAY";
	public const string RESEND_SHARED_ACTION_SCATTER = "RESEND_SHARED_ACTION_SCATTER";
	public const string RESEND_SHARED_ACTION_SCORE = "RESEND_SHARED_ACTION_SCORE";
	public const string RESEND_SHARED_ACTION_SHIFT = "RESEND_SHARED_ACTION_SHIFT";
	public const string RESEND_SHARED_ACTION_STATE = "RESEND_SHARED_ACTION_STATE";
	public const string RESEND_SHARED_ACTION_SWAP = "RESEND_SHARED_ACTION_SWAP";
	public const string RESEND_SHARED_ACTION_TRAP = "RESEND_SHARED_ACTION_TRAP";
	public const string RESEND_SHARED_ACTION_WHEEL = "RESEND_SHARED_ACTION_WHEEL";
	public const string SHOP_RESPONSE = "SHOP_RESPONSE";
	public const string TIMER_FIRED = EventNames.OnMaximumTurnTimerReached;
	public const string TIMER_START = EventNames.OnTurnTimerStarted;
	public const string TOPUP_SUCCESS = "TOPUP_SUCCESS";
}

public static class EventId
{
	public const string AllowFreePurchase = "AllowFreePurchase";
	public const string BalanceVIPTrafficUpdate = "BalanceVIPTrafficUpdate";
	public const string BankInited = "BankInited";
	public const string BlockerRemove = "BlockerRemove";
	public const string BuyInStoreOpen = "BuyInStoreOpen";
	public const string CardBoosterOpened = "CardBoosterOpened";
	// The shop's card list, loaded or changed: the cards usage screen hears it as CardCountReceived.
	public const string CraftUpdateView = nameof(EventName.CardCountReceived);
	public const string CurrencyBalancePurchaseOccurred = "CurrencyBalancePurchaseOccurred";
	public const string ExtraСardsQuantityPlayerAvailable = "ExtraСardsQuantityPlayerAvailable";
	public const string FinishLevel = "FinishLevel";
	public const string GameBalanceChanged = "GameBalanceChanged";
	public const string HideAllInfo = "HideAllInfo";
	public const string InventoryRefreshStarted = "InventoryRefreshStarted";
	public const string LightFlash = "LightFlash";
	public const string NetworkConnectionError = "NetworkConnectionError";
	public const string NotEnoughWood = "NotEnoughWood";
	public const string OnGameStateChanged = EventNames.OnCurrentGameStateChange;
	/// <summary>The submit-status event, one key with GameEvents.SM_GameSubmitStateDidChange.</summary>
	public const string OnGameSubmitStatusChanged = "SM_GameSubmitStateDidChange";
	public const string OnMineDestroyed = "OnMineDestroyed";
	public const string OnMineSentToDestruction = "OnMineSentToDestruction";
	public const string OnTurnEnded = "OnTurnEnded";
	public const string OnTurnStarted = "OnTurnStarted";
	public const string OnTurnSwitched = "OnTurnSwitched";
	public const string OnUsersMoved = "OnUsersMoved";
	public const string PlaceCardToBoard = "PlaceCardToBoard";
	public const string ResetAllAchiv = "ResetAllAchiv";
	public const string SelectedCard = TutorialConstants.TUTORIAL_EVENT_ON_SELECT_CARD;
	public const string ShiftPopupsPosition = "ShiftPopupsPosition";
	/// <summary>The shop's message to the player: PopupStack shows it (EventTypes.SHOW_MESSAGE).</summary>
	public const string ShopMessage = EventTypes.SHOW_MESSAGE;
	public const string ShopResponse = "ShopResponse";
	public const string ShopUpdated = "ShopUpdated";
	public const string ShowAllTeamsChanged = "ShowAllTeamsChanged";
	public const string ShowPurchasePopup = "ShowPurchasePopup";
	public const string ShowSocialTrophies = "ShowSocialTrophies";
	public const string ShowSocialUI = "ShowSocialUI";
	public const string TeamUnlocked = "TeamUnlocked";
	public const string UnloadLevel = "UnloadLevel";
}

/// <summary>
/// Keyed by name (the listeners pass GameEvents.X.ToString()).
/// </summary>
public enum GameEvents
{
	IM_AppMinimized,
	IM_HideRandomTaunt,
	IM_OpponentCarousel_OnLeftButtonClicked,
	IM_OpponentCarousel_OnLeftButtonRelesed,
	IM_OpponentCarousel_OnRightButtonClicked,
	IM_OpponentCarousel_OnRightButtonRelesed,
	IM_OpponentCarousel_Refresh,
	IM_OpponentCarousel_ScrollTo,
	IM_OpponentCarousel_ShowExtra,
	IM_OpponentDeselectExtraCard,
	IM_OpponentDeselectExtraCardInPosition,
	IM_OpponentSelectExtraCard,
	IM_OpponentSelectExtraCardInPosition,
	IM_OpponentSwitcher_HideDecks,
	IM_OpponentSwitcher_ShowDecks,
	IM_OpponentUseCard,
	IM_ShowRandomTaunt,
	IM_ShowVictoryScreen,
	IM_TurnTimerDidChange,
	SM_ApplicationPreferencesWasCashed,
	SM_BlitzStart,
	SM_CallPopup,
	SM_CardSelected,
	SM_CardStatusChanged,
	SM_ClickOnBlackScreen,
	SM_DestroyBoardContent,
	SM_Exit,
	SM_ForceBlitzSwitch,
	SM_GameStateDidChange,
	SM_GameSubmitStateDidChange,
	SM_HideExtraPanel,
	SM_HideGameOverMessage,
	SM_HideRandomStartCards,
	SM_HideYourTurnSplash,
	SM_NewVersionAvailable,
	SM_OffensiveDeckInfoDidChange,
	SM_OpponentPreferencesDidLoad,
	SM_PauseBlitzTimer,
	SM_RefreshGameState,
	SM_ReinforcementsDidAvailabelChange,
	SM_RemoveOldDraft,
	SM_SetBoardContent,
	SM_ShowExtraPanel,
	SM_ShowGameOverMessage,
	SM_ShowGameStateLabel,
	SM_ShowRevertConfirm,
	SM_ShowTrophiesPopup,
	SM_ShowUnit,
	SM_ShowUnitInfo,
	SM_StepDraft,
	SM_StopTurnTimer,
	SM_Surrender,
	SM_SwapCardIsAvailableDidChange
}

/// <summary>
/// Keyed by name (the listeners pass EventName.X.ToString()).
/// </summary>
public enum EventName
{
	CardCountReceived,
	LocalGameoverAction,
	PauseClicked
}

/// <summary>
/// The game's; it is not UnityEngine's EventType. The mission map's markers and popups send a
/// mission entered, a blocker asked for and a pack chosen under EventBus's names.
/// </summary>
public static class EventType
{
	public const string ChallengeMentor = EventBus.CHALLENGE_COMPLETE_BLOCKER;
	public const string Challenges_AttemptChallenge = EventBus.ENTER_CHALLENGE;
	public const string Challenges_ChallengeCompleted = "Challenges_ChallengeCompleted";
	public const string Challenges_Change_ChallengePack = EventBus.START_MISSION_PACK;
	// MissionPassedPrefab.SM_ClaimRewardClick sends it under StringResolver.Resolve(1168683142).
	public const string MissionMap_PassedCardReward_fr_am = "_1168683142";
	public const string MissionMap_TeacherRestart = "MissionMap_TeacherRestart";
	public const string OpenMentor = "OpenMentor";
}

public static class EventTypes
{
	/// <summary>The back key in a match: the HUD's exit (GameEvents.SM_Exit).</summary>
	public const string BACK_BTN_CLICK = nameof(GameEvents.SM_Exit);
	public const string CLOSE_POPUP = "CLOSE_POPUP";
	public const string MAIN_BACK_BTN_CLICK = "MAIN_BACK_BTN_CLICK";
	public const string SHADOW_CLICK = "SHADOW_CLICK";
	public const string SHOW_MESSAGE = "SHOW_MESSAGE";
}

public static class EventEnum
{
	public const string CAMERA_INITIALISED = "CAMERA_INITIALISED";
	// The camera placed over the board: the units' icons are scaled to it.
	public const string GAME_LAUNCHED = CAMERA_INITIALISED;
	// An action started (GameAction): the camera's place is kept with it, for its undo.
	public const string ON_GAME_ACTION = TutorialConstants.TUTORIAL_EVENT_ACTION_STARTED;
	public const string SCALE_UPDATE = "SCALE_UPDATE";
	/// <summary>The in-game camera centres on the board, then frames it, once it is built: GridManager sends GridLoaded.</summary>
	public const string SET_500 = EventNames.GridLoaded;
	public const string SHOW_UI = "SHOW_UI";
	public const string UPDATE_TARGET_CAMERA = EventNames.GridLoaded;
}

public static class MessageName
{
	public const string ON_CARD_SWAPPED = "ON_CARD_SWAPPED";
	public const string ON_CARD_TO_USE = "ON_CARD_TO_USE";
	public const string ON_CARD_USED = nameof(GameEvents.SM_CardStatusChanged);
	public const string ON_SELECT_CARD = "ON_SELECT_CARD";
	public const string ON_SHOP_PREVIEW_CARD = Constants.EventExtraCardInfoRequested;
}

/// <summary>
/// The game's; WebSocketController's chat message type is agsXMPP's MessageType.
/// </summary>
public static class MessageType
{
	public const string OnCardSelected = "OnCardSelected";
	public const string OnSwitchToExtraCardDeck = nameof(GameEvents.SM_ShowExtraPanel);
	public const string OnSwitchToNormalCardDeck = nameof(GameEvents.SM_HideExtraPanel);
	// A card drawn or discarded in a turn (Deck): the HUD redraws the deck's slots.
	public const string OnUpdateCardsButtonText = nameof(GameEvents.SM_OffensiveDeckInfoDidChange);
	public const string OnUpdateDeckCardsPosition = "OnUpdateDeckCardsPosition";
}

public static class MessageId
{
	public const string ForceDisconnectClient = "ForceDisconnectClient";
	public const string PopulateWithUserPreferences = "PopulateWithUserPreferences";
}

public static class NotificationNames
{
	/// <summary>A store row's click: TeamInfoForm opens the product's description (AppEvent.SELECT_ITEM_IN_SHOP).</summary>
	public const string PROCESS_STORE_ACTION = AppEvent.SELECT_ITEM_IN_SHOP;
	public const string RETURN_TO_SOMEWHERE = "RETURN_TO_SOMEWHERE";
	public const string STORE_BUY_COFFER = "STORE_BUY_COFFER";
	public const string STORE_SHOW_TAB_AVATARS = "STORE_SHOW_TAB_AVATARS";
	public const string STORE_SHOW_TAB_CARDS = Constants.EventShopCardsTabSelected;
	public const string STORE_SHOW_TAB_FEATURES = "STORE_SHOW_TAB_FEATURES";
	public const string STORE_SHOW_TAB_FREECOINS = "STORE_SHOW_TAB_FREECOINS";
}

/// <summary>
/// Sent as uint ids, which the bus keys by the name of the value they stand for.
/// </summary>
public enum NotificationsEnum
{
	TestChangeAvatarEvent,
	// The shop's change, keyed "ShopUpdated" as EventId.ShopUpdated.
	ShopUpdated
}

public static class NotificationEvents
{
	// Restored purchases reach the shop's listeners as its change (EventId.ShopUpdated).
	public const string RESTORE_NOT_CONSUMABLE_PURCHASED = EventId.ShopUpdated;
}

/// <summary>
/// GameSettings announces option changes under Neon.GameEvent.OPTION_CHANGED.
/// </summary>
public static class NotifyCode
{
	public const string SettingsChanged = Neon.GameEvent.OPTION_CHANGED;
}

public static class AppEvent
{
	// The team bought is owned now (ShopController.UnlockTeam).
	public const string CHANGE_PRODUCT_STATE = EventId.TeamUnlocked;
	public const string END_SCROLL_TEAM_SELECT_MENU = "END_SCROLL_TEAM_SELECT_MENU";
	// SetupForm.SM_ShowTeamInfo sends it under AppConst.s95f89449a07c864fc584c6e5b8ec4c8f.
	public const string SELECT_ITEM_IN_SHOP = AppConst.s95f89449a07c864fc584c6e5b8ec4c8f;
	public const string SELECT_NEW_TEAM_FROM_SELECT_MENU = "SELECT_NEW_TEAM_FROM_SELECT_MENU";
}

public static class ClientProcessingEvents
{
	public const string ApplicationStart = "ApplicationStart";
	// A tap that hits no widget: the HUD's click on the black screen, which closes the turn splash.
	public const string FallThroughClick = nameof(GameEvents.SM_ClickOnBlackScreen);
	public const string HandleUrlOpened = "HandleUrlOpened";
	// NetworkController's signed-in event.
	public const string LoginSuccess = "NET_LOGGED_IN";
	public const string PurchaseComplete = "PurchaseComplete";
}

public static class DataDownloadServices
{
	// An online game the server has opened (NetworkController.OnCurrentGameResponse): SceneLoader
	// goes on to load the scene the loading screen waits on.
	public const string MSG_CHALLENGES_DOWNLOAD_ICON_FINISHED = "NET_GAME_OPENED";
	public const string MSG_CHALLENGE_DOWNLOAD_JSON_FINISHED = "MSG_CHALLENGE_DOWNLOAD_JSON_FINISHED";
	// SceneLoader takes the scene of the mission or tutorial about to be loaded from these: the
	// restart of a mission and the move to the next tutorial send them just before loading.
	public const string MSG_TUTORIALS_DOWNLOAD_ICON_FINISHED = EventNames.OnChallengeSelect;
	public const string MSG_TUTORIALS_DOWNLOAD_JSON_FINISHED = EventNames.OnToNextTutorialSelect;
}

public static class EM
{
	public const string OnClosePopup = "OnClosePopup";
	public const string OnRateUs = "OnRateUs";
	// NetworkController sends the ranks answer's rank under this key.
	public const string UpdateRanksAnalysticReq = "NET_RANKS";
}

public static class Hash
{
	public const string ON_FB_INGAME_FRIENDS_RECEIVED = Events.UPDATE_FRIEND_LIST;
	public const string ON_PREFERENCES_RECEIVED = "ON_PREFERENCES_RECEIVED";
	/// <summary>The shop's card list, loaded or changed, is announced as EventId.CraftUpdateView.</summary>
	public const string ON_SHOP_CARDS_RECEIVED = EventId.CraftUpdateView;
}

public static class ShopEvent
{
	public const string CARD_GENERATION_FINISHED = "CARD_GENERATION_FINISHED";
	public const string CARD_PRESSED = "CARD_PRESSED";
}

public static class LocEvents
{
	public const string LANGUAGE_CHANGED_EVENT = "LANGUAGE_CHANGED_EVENT";
}

/// <summary>
/// Events named after the class that raises them; those of NetworkController, FacebookController and
/// ScreenStuff are the keys those classes send under.
/// </summary>
public static class GameEvent
{
	public const string FacebookController_FacebookStatus = "ON_FACEBOOK_AVAILABILITY_CHANGED";
	public const string FreeTeamPopUp_ShowChallenge = "FreeTeamPopUp_ShowChallenge";
	public const string FreeTeamPopUp_ShowDeck = "FreeTeamPopUp_ShowDeck";
	/// <summary>A submitted turn refused (NetworkController.OnMove sends NET_GAME_MOVE_FAILED).</summary>
	public const string GAME_SUBMITED_FAIL = "NET_GAME_MOVE_FAILED";
	/// <summary>A submit's connection failed: the server was not reached (NetworkController sends NET_NOT_REACHABLE).</summary>
	public const string GAME_SUBMITED_FAIL_CONNECTION = "NET_NOT_REACHABLE";
	/// <summary>A submitted turn taken and the game played on with the answer's state (NetworkController.OnMove sends NET_GAME_MOVE).</summary>
	public const string GAME_SUBMITED_SUCCESSFULLY = "NET_GAME_MOVE";
	/// <summary>A language checkbox turned on (LanguageCheckboxValue raises it as Events.OnLanguageChanged).</summary>
	public const string GUIController_Index_BackEvent = "OnLanguageChanged";
	// A game-ending move answered (NetworkController.OnMove sends NET_GAME_END).
	public const string GameController_EndGameRequestReceived = "NET_GAME_END";
	/// <summary>The submit-status event, one key with GameEvents.SM_GameSubmitStateDidChange.</summary>
	public const string GameController_GameSubmitStateChange = "SM_GameSubmitStateDidChange";
	public const string GameController_NotificationShow = "GameController_NotificationShow";
	public const string GameController_TurnRequestSent = "GameController_TurnRequestSent";
	public const string NetworkController_AuthenticationChanged = "NET_AUTHENTICATED";
	public const string NetworkController_IsConnectedChange = "NET_CONNECTED";
	public const string ScreenStuff__GUIController_SetFormType = Constants.EventScreenStuffUpdated;
	public const string SettingsForm_ChangedLanguage = "SettingsForm_ChangedLanguage";
}

namespace Neon
{
	/// <summary>
	/// GameSettings' events; MusicManager listens to option changes under "change_option".
	/// </summary>
	public static class GameEvent
	{
		public const string OPTION_CHANGED = "change_option";
		public const string FULL_SCREEN = "FULL_SCREEN";
	}
}

public static class TutorialConstants
{
	// What GameAction sends when an action starts and finishes.
	public const string TUTORIAL_EVENT_ACTION_FINISHED = "GameAction.ActionFinished";
	public const string TUTORIAL_EVENT_ACTION_STARTED = "GameAction.ActionStarted";
	public const string TUTORIAL_EVENT_ON_CLEAN_NEXT_ACTION = "TUTORIAL_EVENT_ON_CLEAN_NEXT_ACTION";
	public const string TUTORIAL_EVENT_ON_DESELECT_CARD = "TUTORIAL_EVENT_ON_DESELECT_CARD";
	public const string TUTORIAL_EVENT_ON_ENTER_GO_BUTTON = "TUTORIAL_EVENT_ON_ENTER_GO_BUTTON";
	public const string TUTORIAL_EVENT_ON_ENTER_HELP = "TUTORIAL_EVENT_ON_ENTER_HELP";
	public const string TUTORIAL_EVENT_ON_EXIT_GO_BUTTON = "TUTORIAL_EVENT_ON_EXIT_GO_BUTTON";
	public const string TUTORIAL_EVENT_ON_EXIT_HELP = "TUTORIAL_EVENT_ON_EXIT_HELP";
	public const string TUTORIAL_EVENT_ON_EXIT_INFO_PANEL = "TUTORIAL_EVENT_ON_EXIT_INFO_PANEL";
	public const string TUTORIAL_EVENT_ON_EXIT_MESSAGE = "TUTORIAL_EVENT_ON_EXIT_MESSAGE";
	// A tutorial message clicked: the next step's indicators are cleaned.
	public const string TUTORIAL_EVENT_ON_MESSAGE_CLEANUP_NEXT = TUTORIAL_EVENT_ON_CLEAN_NEXT_ACTION;
	public const string TUTORIAL_EVENT_ON_MESSAGE_CLEANUP_NEXT2 = "TUTORIAL_EVENT_ON_MESSAGE_CLEANUP_NEXT2";
	public const string TUTORIAL_EVENT_ON_MESSAGE_CLEANUP_NEXT3 = "TUTORIAL_EVENT_ON_MESSAGE_CLEANUP_NEXT3";
	// A card selected (GameController.OnSelectCard), sent with the card: the tutorial's step and the units' small info hear it;
	// the HUD's turn splash listens with no argument, so the selection doesn't close it.
	public const string TUTORIAL_EVENT_ON_SELECT_CARD = nameof(GameEvents.SM_CardSelected);
	public const string TUTORIAL_EVENT_ON_TWO_CLICK_DIRECTION = "TUTORIAL_EVENT_ON_TWO_CLICK_DIRECTION";
	// What a unit sends when it is selected or deselected (BaseUnit.IsSelected).
	public const string TUTORIAL_EVENT_ON_UNIT_SELECTED = "unitSelectChanged";
	// The tutorial's panels closed: its indicators and speech board go.
	public const string TUTORIAL_EVENT_ON_WAIT_FOR_GAME_INFO_CLOSE = TUTORIAL_EVENT_ON_EXIT_INFO_PANEL;
	// What GameController sends when the tutorial's welcome message is closed.
	public const string TUTORIAL_EVENT_ON_WELCOME_MESSAGE_CLOSED = EventNames.OnWelcomeMesageClosed;
}

public static class CrossPlatformInput
{
	public enum Event
	{
		OnReturnKey
	}
}

public static class ModalWindow
{
	public const string ClickBuyButton = "ClickBuyButton";
}

public static class MatchHandler
{
	public const string onTrophyEarned = "onTrophyEarned";
}

public static class Protocol
{
	public const string FreeTeamSelected = GameEvent.FreeTeamPopUp_ShowDeck;
	public const string FreeTeamTry = GameEvent.FreeTeamPopUp_ShowChallenge;
	// A friend challenged from the Facebook list: GUIController finds or creates the game with it.
	public const string FriendChallenge = Constants.EventJoinGameFindOrCreate;
}

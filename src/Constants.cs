// The game's general constant holders: event and preference names, shop ids, scene and method names, and the small enums read beside them.

public static class Constants
{
	public const string EventActiveBlitzBackPushed = "EventActiveBlitzBackPushed";
	public const string EventActiveBlitzCancel = "EventActiveBlitzCancel";
	// The blitz index's answers (NetworkController.OnBlitzIndex): the player's blitz game, or none.
	public const string EventActiveBlitzCreated = "NET_BLITZ_MESSAGE";
	public const string EventAlreadyOnProfile = "EventAlreadyOnProfile";
	public const string EventAvatarChanged = "EventAvatarChanged";
	public const string EventBackButtonPushed = "EventBackButtonPushed";
	public const string EventBackOnSplashScreen = "EventBackOnSplashScreen";
	public const string EventBlitzMatchAccepted = "EventBlitzMatchAccepted";
	public const string EventBlitzResponseResult = "play_local_opponent_match";
	// The shop announces a bought booster, its cards to open, as EventId.CardBoosterOpened.
	public const string EventBoosterPackPurchased = EventId.CardBoosterOpened;
	public const string EventCardsPurchased = "SM_BroadcastStartMatch";
	public const string EventCreateTutorialCompletedBuyCardsPopup = "EVENT_QUEST_PROCESSED";
	public const string EventDuelStatusUpdated = "EventDuelStatusUpdated";
	public const string EventExtraCardInfoRequested = "EventExtraCardInfoRequested";
	public const string EventFBCanvasInitialized = "EventFBCanvasInitialized";
	public const string EventFriendsInvited = "EventFriendsInvited";
	public const string EventFriendsListUpdated = "EventFriendsListUpdated";
	public const string EventJoinGameFindOrCreate = "EventJoinGameFindOrCreate";
	public const string EventJoinGameFindOrCreateFailed = "EventJoinGameFindOrCreateFailed";
	public const string EventListOfFriends = Events.SUCCESS_FRIEND_REQUEST;
	// NetworkController sends the lobby's games under this key.
	public const string EventListOfGames = "NET_GAMES_UPDATE";
	// A player joined or left the player's game, as the push channel tells it (WebSocketController's "[join]", "[leave]").
	public const string EventMatchJoined = "ACCEPT_CHALLENGE";
	// NetworkController sends the daily quests fetched at sign-in (OnDailyQuestsT) under this key.
	public const string EventOnDailyQuestsActive = "NET_UPDATE_DQC";
	// ShopController's answer to a shop ping: it sends EventId.ShopUpdated.
	public const string EventOnShopResponse = "ShopUpdated";
	public const string EventPlayerAcceptsDuel = "EventPlayerAcceptsDuel";
	public const string EventPlayerDeclinesDuel = "EventPlayerDeclinesDuel";
	public const string EventPlayerNotificationHide = "EventPlayerNotificationHide";
	// Another player's profile answered (NetworkController.OnUserInfo sends NET_USER_INFO): GUIController opens its popup.
	public const string EventPlayerProfileInfoRequested = "NET_USER_INFO";
	public const string EventPlayerQueued = "NET_GAME_CREATED";
	public const string EventScreenStuffUpdated = "EventScreenStuffUpdated";
	public const string EventSetupFormShown = "EventSetupFormShown";
	public const string EventSetupSceneActivated = "EventSetupSceneActivated";
	public const string EventShopBoosterTabSelected = "EventShopBoosterTabSelected";
	public const string EventShopCardsTabSelected = "EventShopCardsTabSelected";
	public const string EventShopPowerCardsTabSelected = "EventShopPowerCardsTabSelected";
	// A game that could not be opened: NetworkController sends NET_GAME_OPEN_ERROR with the message to show.
	public const string EventShowMessage = "NET_GAME_OPEN_ERROR";
	// The menu (GUIController) and the match (HUD, as GameEvents.SM_NewVersionAvailable) both hear it.
	public const string EventShowNewVersionAvailablePopup = "SM_NewVersionAvailable";
	public const string EventShowShopBooster = "EventShowShopBooster";
	public const string EventSplashAuthenticated = "NET_AUTHENTICATED";
	public const string EventSubChallengesIsLoaded = "EventSubChallengesIsLoaded";
	public const string EventTriggerGoToBlitzForm = "NET_BLITZ_UNAVAILABLE";
	public const string EventTutorialCompleted = "EventTutorialCompleted";
	// The blitz game a player has going, as its pending counts carry it (NetworkController.OnPendingResponse).
	public const string EventUserHasActiveBlitz = "NET_CHALLENGE_CONFIRM";
	public const string EventWheelDataLoaded = "NET_WHEEL";

	public const string ClosePopup = "ClosePopup";
	public const string OnTrophiesLoaded = "OnTrophiesLoaded";
	public const string OnTrophiesSynced = "OnTrophiesSynced";
	// The trophies the server answered (NetworkController.OnTrophies sends NET_TROPHIES).
	public const string ServerTrophiesLoaded = "NET_TROPHIES";

	// The chat's events are the ones NetworkController dispatches for its index, message and ping responses.
	public const string ON_CHAT_MESSAGE_GET = "NET_INDEX";
	public const string ON_CHAT_MESSAGE_POST = "NET_MESSAGE";
	public const string ON_PING_GET = "NET_PING";
	// Leaving an online match (HUD.LeaveGameByRecipientEvent sends WSLogout).
	public const string ON_LEAVE_MATCH = "WSLogout";
	// The unread count, which the chat button's badge (ShowChat) hears.
	public const string ON_NEW_MESSAGE_UPDATE = "Chat.Received";
	// A chat message the server did not take (NetworkController.MessageFail).
	public const string ON_REQUEST_ERROR = "NET_MESSAGE_FAILED";

	// Analytics events (KontagentEventTracker) and their descriptions.
	public const string EventTypeEngag = "EventTypeEngag";
	public const string EventTypeRevenue = "EventTypeRevenue";
	public const string EventDescrFirstLoaded = "EventDescrFirstLoaded";

	// Functions of the web page the game is embedded in (Application.ExternalCall).
	public const string FBLogin = "FBLogin";
	public const string KongLogin = "KongLogin";

	// Player preference keys.
	public const string KeyDailyQuestsIsShowed = "KeyDailyQuestsIsShowed";
	public const string KeyFirstLaunch = "KeyFirstLaunch";
	public const string KeySelectedAvatarID = "KeySelectedAvatarID";
	public const string KeyTutorialComplited = "KeyTutorialComplited";
	public const string GUEST_NICK = "GUEST_NICK";

	/// <summary>
	/// The folder of Resources/ the configuration files load from.
	/// </summary>
	public const string ConfigsPath = "Configs/";
	public const string BlitzAvatarColor = "BlitzAvatarColor";
	public const string TRAINING_ICON = "TRAINING_ICON";
	public const string TUTORAL_TYPE_MISSION = "TUTORAL_TYPE_MISSION";

	public static class BlitzExtension
	{
		public const string TurnStartTime = "TurnStartTime";
	}

	public static class Cards
	{
		public const string TYPE_NAME_ARTILLERY = "TYPE_NAME_ARTILLERY";
		public const string TYPE_NAME_TRANSPORT = "TYPE_NAME_TRANSPORT";
	}

	public static class ConfirmId
	{
		public const string BuckButtonConfirmId = "BuckButtonConfirmId";
		public const string EXIT_BATTLE_CONFIRMATION_ID = "EXIT_BATTLE_CONFIRMATION_ID";
		public const string LEAVE_CHALLENGE_CONFIRMATION_ID = "LEAVE_CHALLENGE_CONFIRMATION_ID";
		public const string REVERT_TURN_CONFIRMATION_ID = "REVERT_TURN_CONFIRMATION_ID";
		public const string SURRENDER_CONFIRMATION_ID = "SURRENDER_CONFIRMATION_ID";
	}

	/// <summary>
	/// Card's handlers, which HUD has its card buttons call by name (UIButtonMessage.functionName).
	/// </summary>
	public static class HudMethod
	{
		public const string OnCardStopClick = "SM_OnCardClick";
		public const string OnCardStartClick = "SM_OnCardPressAndHold";
		public const string OnCardMouseOver = "SM_OnCardMouseOver";
		public const string OnCardMouseOut = "SM_OnCardMouseOut";
	}

	/// <summary>
	/// Shop product ids; the player's own copy carries ShopController.skuSuffix after the id.
	/// </summary>
	public static class InAppId
	{
		public const string REINFORSMENTS_SPYGLASS = "REINFORSMENTS_SPYGLASS";
		public const string REINFORSMENTS_SPYGLASS_NO_ADS = "REINFORSMENTS_SPYGLASS_NO_ADS";
	}

	/// <summary>
	/// HUD's taunt methods, which it invokes by name, and the prefix of the taunts' localization keys.
	/// </summary>
	public static class RandomToast
	{
		public const string InvokeMethodName = "IM_ShowRandomTaunt";
		public const string InvokeMethodNameNext = "IM_HideTaunt";
		public const string Text = "Text";
	}

	public static class SpyglassItemModel
	{
		public static class Defaults
		{
			public const string LOCALIZED_NAME_KEY = "LOCALIZED_NAME_KEY";
		}
	}
}

public static class Consts
{
	// ShopController announces the shop's products and balance loaded as EventId.BankInited.
	public const string TRANSACTIONS_LIST_LOADED = EventId.BankInited;
	public const string PREFERENCES = "PREFERENCES";
	public const string USER_SCORES_UPDATED = "USER_SCORES_UPDATED";
	// NetworkController announces the profile's scores saved (SaveUserPreferences) as Network_Profile_Updated.
	public const string USER_SCORE_LOADED = "Network_Profile_Updated";
	// NetworkController sends the daily quests (OnDailyQuests) under this key.
	public const string DAILY_QUESTS_RESPONCE = "NET_DAILYQUESTS";
	public const string GO_TO_SHOP = "GO_TO_SHOP";
	// The opponent's profile UserInfoPopup asked for (NetworkController.OnUserInfo).
	public const string EventUserPrefs = Constants.EventPlayerProfileInfoRequested;
	public const string MSG_END_ANIM_ONCE = "MSG_END_ANIM_ONCE";
	public const string DEFAULT_TARGET_INDICATION_ANIMATION = "DEFAULT_TARGET_INDICATION_ANIMATION";
	public const string BorderColor = "BorderColor";

	/// <summary>
	/// The reinforcements product is the spyglass: the player's own (HUD's
	/// Constants.InAppId.REINFORSMENTS_SPYGLASS_NO_ADS) and the one bought for a game against the
	/// opponent (REINFORSMENTS_SPYGLASS), so both places recognise the same purchase.
	/// </summary>
	public static string getIdReinforcementsProduct()
	{
		return Constants.InAppId.REINFORSMENTS_SPYGLASS_NO_ADS;
	}

	public static string getopponentReinforcementsProduct()
	{
		return Constants.InAppId.REINFORSMENTS_SPYGLASS;
	}

	public static string getIdSpyGlass()
	{
		return Constants.InAppId.REINFORSMENTS_SPYGLASS_NO_ADS;
	}

	/// <summary>
	/// Player preference keys of the user's profile. The level, wins, losses and skill rating are the
	/// encrypted values NetworkController.SaveUserPreferences stores from the server's profile.
	/// </summary>
	public static class UserData
	{
		public const string nickName = "nickName";
		public const string level = "userLevel";
		public const string win = "wins";
		public const string losses = "losses";
		public const string skillRating = "rating";
		public const string skillRatingLevel = "skillRatingLevel";
		public const string twoWinsPoints = "twoWinsPoints";
		public const string pointsNextLevel = "pointsNextLevel";
		public const string pointsPrevLevel = "pointsPrevLevel";
	}

	public static class Server
	{
		public const string SIDE_DAILY_QUESTS = "SIDE_DAILY_QUESTS";
	}
}

public static class Const
{
	/// <summary>
	/// The short name of the class holding the effects' predicates, which AbilityEffect finds by reflection.
	/// </summary>
	public const string EFFECT_CLOSURE_SHORT_NAME = "AECache";
}

public static class Config
{
	/// <summary>
	/// The preset units, a JSON list under Resources/ beside Json/Ability.
	/// </summary>
	public const string BASE_UNIT_CACHE_PATH = "Json/BaseUnitCache";
}

public static class Achievement
{
	// The trophy of the tutorials won: the event AchievementsController.succesTutorials posts for it.
	public const string SUCCES_TUTORIALS = "Tutorials";
}

public static class GameUnits
{
	public const string REINFORCE_SUMMON = "REINFORCE_SUMMON";
}

/// <summary>
/// The action ids of the undo action (GameTurn.ExtraActionIDByText).
/// </summary>
public static class UnitAPI
{
	public const string API_PREFIX = "API_PREFIX";
}

/// <summary>
/// The action id of the submit message (GameTurn.ExtraActionIDByText).
/// </summary>
public static class Name
{
	public const string PREFIX = "PREFIX";
}

public static class ScriptFunctions
{
	public const string EMPTY_CARD = "EMPTY_CARD";
}

public static class MissionRewardTypes
{
	public const string Card = "Card";
}

public static class ProductCategory
{
	public const string COMMON = "COMMON";
	public const string RARE = "RARE";
	public const string EPIC = "EPIC";
}

public enum PlayerSide
{
	Ally,
	Enemy
}

public enum CurrentStateEnum
{
	Active
}

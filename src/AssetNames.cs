// Names of the game's texts, resources, scene objects, shader properties and sounds.

public static class Wordings
{
	/// <summary>
	/// Each text is looked up under exactly this string, so a changed value needs the matching
	/// entry in the texts renamed as well.
	/// </summary>
	public const string BlitzAvailableLocalized = "BlitzAvailableLocalized";
	public const string BlitzQueueForChallengeNewLine = "BlitzQueueForChallengeNewLine";
	public const string BlitzWaitForAmount = "BlitzWaitForAmount";
	public const string ButtonJoinChallengeNewLine = "ButtonJoinChallengeNewLine";
	public const string ButtonQueueForBlitzNewLine = "ButtonQueueForBlitzNewLine";
	public const string DescriptionBlitzMatchInitExpire = "DescriptionBlitzMatchInitExpire";
	public const string DescriptionChallengeRequest = "DescriptionChallengeRequest";
	public const string DescriptionWaiting = "DescriptionWaiting";
	public const string ExtraCardMessage = "ExtraCardMessage";
	public const string ExtraCardMessageFriend = "ExtraCardMessageFriend";
	public const string TitleBlitzRandom = "TitleBlitzRandom";
	public const string TitleBlitzRandomExpire = "TitleBlitzRandomExpire";
	public const string WaitForOpponent = "WaitForOpponent";
	public const string WaitingRandomPlayer = "WaitingRandomPlayer";
}

/// <summary>
/// Text keys too, like Wordings and LocalizationKeys; the class a caller picks does not change the
/// string it passes.
/// </summary>
public static class LanguageKeys
{
	public const string NewGameCaption = "NewGameCaption";
	public const string NewGameMessage = "NewGameMessage";
	public const string Yes = "Yes";
}

public static class LocalizationKeys
{
	public const string ERROR_COMMUNICATION = "ERROR_COMMUNICATION";
	public const string ERROR_TITLE = "ERROR_TITLE";
	public const string RETRY = "RETRY";
}

public static class LogMessages
{
	public const string BLITZ_MOVE_OUT_OF_ORDER = "BLITZ_MOVE_OUT_OF_ORDER";
}

public static class KontagentEventIDs
{
	public const string EVENT_ID_TROPHY = "EVENT_ID_TROPHY";
}

/// <summary>
/// Popup prefabs under Resources/, each named for the game component it carries.
/// </summary>
public static class ResourcesPath
{
	/// <summary>
	/// Paths are relative to a Resources folder and have no file extension, the form Unity's
	/// Resources.Load takes; a renamed or moved prefab needs its path changed here.
	/// </summary>
	public const string HINTS = "Prefabs/Popups/HintsMentor";
	/// <summary>
	/// The lose-challenge popup loads the general multi-button prefab, so a change to that prefab
	/// shows up here as well.
	/// </summary>
	public const string LOSE_CHALLENGE = "Prefabs/Popups/MultiButtonsPopup";
	public const string TUTORIAL_TEACHER = "Prefabs/Popups/TutorialTeacherPopup";
	public const string TUTORIALS_CHALLENGES = "Prefabs/Popups/TutorialasChallengesPopup";
	public const string WELCOME = "Prefabs/Popups/WelcomeMessageMentor";
}

/// <summary>
/// GameObject tags; the main camera carries Unity's "MainCamera".
/// </summary>
public static class Tags
{
	/// <summary>
	/// Unity's built-in tag, the one Camera.main looks for.
	/// </summary>
	public const string CAMERA_MAIN = "MainCamera";
	/// <summary>
	/// These tags have to be defined in the project's tag list; Unity throws when asked to find an
	/// object by a tag it does not know.
	/// </summary>
	public const string CAMERA_UI = "CAMERA_UI";
	public const string GAME_CONTROLLER = "GAME_CONTROLLER";
}

public static class UINames
{
	public const string PACK_IMAGE = "PACK_IMAGE";
}

public static class GameTag
{
	public const string CARD_AVAILABLE = "CARD_AVAILABLE";
	public const string CARD_UNAVAILABLE = "CARD_UNAVAILABLE";
}

public static class ShaderProperty
{
	/// <summary>
	/// Reached as ShaderProperty.Wrap.Transform.r; ShaderProperties below is a separate class.
	/// </summary>
	public static class Wrap
	{
		public static class Transform
		{
			public const string r = "r";
		}
	}
}

public static class ShaderProperties
{
	/// <summary>
	/// The property name Unity's built-in shaders use for their main color.
	/// </summary>
	public const string _Color = "_Color";
}

public static class UniformKeys
{
	public const string BorderColor = "BorderColor";
}

public static class SoundList
{
	public const string PopupOpen = "PopupOpen";
	public const string PupupClose = "PupupClose";
}

public static class SoundNameConstants
{
	public const string CLOSE_POPUP = "CLOSE_POPUP";
}

public static class HighlightColors
{
	/// <summary>
	/// Strings naming colors, not color values.
	/// </summary>
	public const string BLUE = "BLUE";
	public const string LIGHT_BLUE = "LIGHT_BLUE";
}

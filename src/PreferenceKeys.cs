// Keys the game keeps its player preferences under (PlayerPrefs).

public static class PrefsStrings
{
	public const string Coins = "Coins";
	public const string Energy = "Energy";
	public const string EnergyRegenRate = "EnergyRegenRate";
	public const string Experience = "Experience";
	public const string Level = "Level";
}

public static class PrefsKeys
{
	// The player's rank, kept encrypted by NetworkController.SaveUserPreferences.
	public const string CurrentUserRank = "rank";
	/// <summary>The games the player has played, as the server's preferences give them (NetworkController keeps them encrypted).</summary>
	public const string LevelCount = "gamesPlayed";
	public const string RateUsCount = "RateUsCount";
	public const string RateUsNextPopup = "RateUsNextPopup";
}

public static class PrefKeys
{
	public const string NICK = "NICK";
}

public static class Prefs
{
	public const string Local_User_Id = "Local_User_Id";
	public const string Username = "Username";
}

/// <summary>
/// GameData is the hot seat game, which GameSubmitState saves and HotSeatController reads under "HotSeatData".
/// </summary>
public static class PPConst
{
	public const string AdsDisabled = "AdsDisabled";
	public const string ChallengesInfoKey = "ChallengesInfoKey";
	public const string GameData = "HotSeatData";
	public const string humiliationModeTurnTimer = "humiliationModeTurnTimer";
}

public static class PreferencesBaseGameKeys
{
	public const string ELO = "ELO";
	public const string GAMES_PLAYED_TOTAL = "GAMES_PLAYED_TOTAL";
	public const string LEVEL = "LEVEL";
	public const string LOSES = "LOSES";
	public const string RANK = "RANK";
	public const string WINS = "WINS";
}

public static class ConstBlitz
{
	public const string PlayerPrefsLastBonusData = "PlayerPrefsLastBonusData";
}

public static class SettingTable
{
	public const string TROPHIESFORBAZAAR_Tag = "TROPHIESFORBAZAAR_Tag";
}

/// <summary>
/// The value SocialController reads when nothing is saved yet: the JSON of an empty table.
/// </summary>
public static class AccessProfileKeys
{
	public const string TROPHIESFORBAZAAR_Tag = "{}";
}

public static class GeneralController
{
	public const string TEAM_KEY = "TEAM_KEY";
}

public static class PlayerSettingsController
{
	public const string NetGameNameKey = "NetGameNameKey";
	public const string NetNTRUSER = "NetNTRUSER";
}

public static class ExtraCardsManager
{
	public const string HasAnyExtraCardMentorMessageTShown = "HasAnyExtraCardMentorMessageTShown";
}

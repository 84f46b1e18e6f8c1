// Stand-in for the game's server: the field names and JSON keys the client hides behind StringTable ids, as the tokens those ids give ("_" and the id's digits).

namespace GameServerStandIn;

/// <summary>
/// Each constant is the token StringTable.Get gives for the id in its value; the names say what the
/// client's code uses the key for.
/// </summary>
internal static class Tokens
{
    // Request.GetEncodedMessage: the two fields of every request.
    /// <summary>The original url-encoded form, in base64.</summary>
    public const string SignedBody = "_1168641589";
    /// <summary>The HMAC-SHA256 of that form, in base64.</summary>
    public const string Signature = "_1168641578";

    // Request.Awake: the common fields, under the names Request's table maps them to.
    /// <summary>GameSettings.GetClientID: the id of the installation.</summary>
    public const string ClientId = "_1168641522";
    /// <summary>Version.VersionName: the client's version.</summary>
    public const string AppVersion = "_1168675098";

    // UserScoreboard: one scoreboard entry.
    public const string ScorePlace = "_1168639205";
    public const string ScoreSkillRating = "_1168675425";
    public const string ScoreUserName = "_1168675204";
    public const string ScoreWins = "_1168639496";
    public const string ScoreLosses = "_1168639735";

    // DailyQuestsResponse.
    public const string QuestsCompletedCount = "_1168675393";
    public const string QuestsTotalCount = "_1168686234";
    public const string QuestsList = "_1168686434";

    // DailyQuest: one quest, and its reward (DailyReward).
    public const string QuestId = "_1168675292";
    public const string QuestTitle = "_1168686331";
    public const string QuestDescription = "_1168686274";
    public const string QuestIcon = "_1168686285";
    public const string QuestProgress = "_1168686292";
    public const string QuestTarget = "_1168675098";
    public const string QuestReward = "_1168683642";
    public const string RewardCoins = "_1168686445";
    public const string RewardElo = "_1168686452";

    // GameDetails (GameReference's "GameDetails"): the opponent's profile, read as PreferencesResponse.
    public const string DetailsPreferences = "_1168675225";
}

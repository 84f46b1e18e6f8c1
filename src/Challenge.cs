using System;
using System.Collections;
using System.Linq;
using Random = UnityEngine.Random;

/// <summary>
/// Challenge: base model representing a challenge for the project
/// </summary>
[Serializable]
public class Challenge : JsonInterface
{
    /// <summary>
    /// The type of the mission
    /// </summary>
    public TypeOfMission MissionType = TypeOfMission.Challenge;
	
    /// <summary>
    /// The UID
    /// </summary>
    public int uid;
    private string _description;
    private string _extendedDescription;
	
    /// <summary>
    /// Gets the description.
    /// </summary>
    /// <value>
    /// The description.
    /// </value>
    [myLib.Utils.DoNotObfuscateDataAttribute]
    public string description
    {
        get
        {
            // When no text came from JSON, the pack's default text is used. This goes through the
            // cache on every read.
            return string.IsNullOrEmpty(_description) ? ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(this.uid).challengeDefaultText : _description;
        }
    }
	
    /// <summary>
    /// Gets the extended description.
    /// </summary>
    /// <value>
    /// The extended description.
    /// </value>
    [myLib.Utils.DoNotObfuscateDataAttribute]
    public string extendedDescription
    {
        get
        {
            // Falls back to the pack's detailed text in the same way as description.
            return string.IsNullOrEmpty(_extendedDescription) ? ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(this.uid).challengeDetailedText : _extendedDescription;
        }
    }
	
    /// <summary>
    /// The name
    /// </summary>
    public string name;
	
    /// <summary>
    /// The even data2
    /// </summary>
    public GameData2 gameData2;
	
    /// <summary>
    /// The events
    /// </summary>
    public int[] events;
	
    /// <summary>
    /// The goal
    /// </summary>
    public int goal;
	
    /// <summary>
    /// The challenge reward
    /// </summary>
    [myLib.Utils.DoNotObfuscateDataAttribute]
    public ChallengeReward challengeReward = new ChallengeReward();
	
    /// <summary>
    /// The filtered card
    /// </summary>
    public Point filteredCard;
	
    /// <summary>
    /// Set only when the hash carries a fromServer key; otherwise it stays false.
    /// </summary>
    public bool fromServer = false;

    /// <summary>
    /// Rank of the mission in its pack: the pack's highest difficulty is its treasure node.
    /// </summary>
    public int difficulty;

    /// <summary>
    /// Missions of which one must have stars before this one opens; none means open from the start.
    /// </summary>
    public int[] requiredChallenges;

    /// <summary>
    /// Where the mission's marker sits on the pack's map.
    /// </summary>
    public UnityEngine.Vector2 DisplayPosition;

    public bool isWordMash;
    public bool isWarningPopup;

    /// <summary>
    /// Resources paths of the mission's picture, its teacher and the tutorial speech board.
    /// </summary>
    public string icon;
    public string teacher;
    public string cardBackTexturePath;

    /// <summary>
    /// The stars the player has won in this mission.
    /// </summary>
    public int CurrentStar
    {
        get { return ChallengesConfigCacheManager.Instance.GetChallengeStars(this.uid); }
    }

    /// <summary>
    /// Froms the json.
    /// </summary>
    /// <param name="__hash">The hash.</param>
    public override void FromJson(Hashtable __hash)
    {
        // Every key is optional. A missing key leaves the field at its current value, so a partial
        // hash updates only what it holds. A value of the wrong type throws on its cast.
        if (__hash.Contains("id"))
        {
            this.uid = (int)__hash["id"];
        }
        if (__hash.Contains("name"))
        {
            this.name = (string)__hash["name"];
        }
        if (__hash.Contains("gameData2"))
        {
            this.gameData2 = (GameData2) (((Hashtable) __hash["gameData2"]).toObject<GameData2>());
        }
        if (__hash.Contains("events"))
        {
            this.events = ((ArrayList) __hash["events"]).asArray<int>();
        }
        if (__hash.Contains("goal"))
        {
            this.goal = (int)__hash["goal"];
        }
        if (__hash.Contains("missionType"))
        {
            // The number is cast to the enum without a range check.
            this.MissionType = (TypeOfMission)(int)__hash["missionType"];
        }
        if (__hash.Contains("filteredCard"))
        {
            this.filteredCard = ((Hashtable)__hash["filteredCard"]).toObject<Point>();
        }
        if (__hash.Contains("challengeReward"))
        {
            this.challengeReward = ((Hashtable)__hash["challengeReward"]).toObject<ChallengeReward>();
        }

        // These keys fill the backing fields, so an empty value falls back to the pack text in the
        // getters.
        if (__hash.Contains("extendedDescription"))
        {
            this._extendedDescription = (string)__hash["extendedDescription"];
        }
        if (__hash.Contains("description"))
        {
            this._description = (string)__hash["description"];
        }
        if (__hash.Contains("fromServer"))
        {
            this.fromServer = (bool)__hash["fromServer"];
        }
        if (__hash.Contains("difficulty"))
        {
            this.difficulty = (int)__hash["difficulty"];
        }
        if (__hash.Contains("requiredChallenges"))
        {
            this.requiredChallenges = ((ArrayList)__hash["requiredChallenges"]).asArray<int>();
        }
        if (__hash.Contains("displayPosition"))
        {
            ArrayList position = (ArrayList)__hash["displayPosition"];
            this.DisplayPosition = new UnityEngine.Vector2(Convert.ToSingle(position[0]), Convert.ToSingle(position[1]));
        }
        if (__hash.Contains("isWordMash"))
        {
            this.isWordMash = (bool)__hash["isWordMash"];
        }
        if (__hash.Contains("isWarningPopup"))
        {
            this.isWarningPopup = (bool)__hash["isWarningPopup"];
        }
        if (__hash.Contains("icon"))
        {
            this.icon = (string)__hash["icon"];
        }
        if (__hash.Contains("teacher"))
        {
            this.teacher = (string)__hash["teacher"];
        }
        if (__hash.Contains("cardBackTexturePath"))
        {
            this.cardBackTexturePath = (string)__hash["cardBackTexturePath"];
        }
    }

    /// <summary>
    /// Tos the json object.
    /// </summary>
    /// <param name="__hash">The hash.</param>
    public override void ToJsonObject(Hashtable __hash)
    {
        // Writes the backing fields rather than the getters, so fallback pack texts are never
        // saved. Object and enum values are stored as they are, not converted to hashes.
        __hash["id"] = this.uid;
        __hash["name"] = this.name;
        __hash["gameData2"] = this.gameData2;
        __hash["events"] = this.events;
        __hash["goal"] = this.goal;
        __hash["missionType"] = this.MissionType;
        __hash["filteredCard"] = this.filteredCard;
        __hash["challengeReward"] = this.challengeReward;
        __hash["extendedDescription"] = this._extendedDescription;
        __hash["description"] = this._description;
        __hash["fromServer"] =  this.fromServer;
        __hash["difficulty"] = this.difficulty;
        __hash["requiredChallenges"] = this.requiredChallenges;
        __hash["displayPosition"] = new ArrayList { this.DisplayPosition.x, this.DisplayPosition.y };
        __hash["isWordMash"] = this.isWordMash;
        __hash["isWarningPopup"] = this.isWarningPopup;
        __hash["icon"] = this.icon;
        __hash["teacher"] = this.teacher;
        __hash["cardBackTexturePath"] = this.cardBackTexturePath;
    }
}

/*
 * Holds a player's profile as parsed from a server response hashtable: stats, currencies, VIP and
 * event flags, and lists of friends and item upgrades. FromJson lets the base CommonResponse read
 * its own keys first, then copies each field only when its key is present, so a missing key leaves
 * the field's default or previous value. Friend and upgrade entries are parsed into this same
 * type, so one class models both the current player and other players' entries. Values are cast
 * straight from the hashtable, so each key has to hold the type its cast names.
 */
using System.Collections;
using System;

public class PreferencesResponse : CommonResponse {
  public int health;
  public string hero;
  public string heroName;
  public int level;
  public int experience;
  public int currentLeagueExperience;
  public int currentLeague;
  public int healthMax;
  public int rewardHealthMax;
  public int rewardHealth;
  /// <summary>
  /// Each entry is another PreferencesResponse, filled from the same set of keys.
  /// </summary>
  public PreferencesResponse[] userItemUpgrades;
  public int references;
  public int currency1;
  public string gameAuthAndId;
  public string outBattleAuthAndId;
  public long banUnbanTimestamp;
  /// <summary>
  /// Defaults to 0 when the server sends no developer mode key.
  /// </summary>
  public int isDeveloperMode = 0;

  /// <summary>
  /// Starts at -1, so a response without the turret key can be told apart from one that sends 0.
  /// </summary>
  public int turretStatus = -1;
  /// <summary>
  /// Kept as the raw int from the response; unlike isMailConnected it is not reduced to a bool.
  /// </summary>
  public int hasClassicVipStatus = 0;
  public int hasClassicVipStatusChanged;

  public int dailyCombo;
  public int dailyComboDifference;
  public int eventWheel;
  public string locale;
  public int classicVipExpirationMinutes;
  /// <summary>
  /// True only when the server sends exactly 1 for this key; any other number gives false.
  /// </summary>
  public bool isMailConnected;
  public int hasEmailReward;
  public int lastPhysicaAttackTime;

  public int energyPackResponseResult;
  public int rewardEnergy;
  public int energy;

  // The player's account and standing, as the profile, friend and opponent entries carry them.
  public int id;
  public string nickname;
  public string facebookId;
  public int platformId;
  public int userType;
  public int avatarUID;
  public int teamColorUID;
  public int rank;
  public int elo;
  public int rating;
  public int honor;
  public int money;
  public int wins;
  public int losses;
  public int gamesplayed;
  public int coins;
  public int gems;
  public int tickets;
  public string technology;
  public int firstmatchwon;
  public int firstfriendadded;
  public int videotutorial;
  public int lastblitzping;
  /// <summary>
  /// Filled from the "blitz" key, not from a key of its own name.
  /// </summary>
  public bool IsAllowableBlitz;
  /// <summary>
  /// Seconds the player's blitz challenge waits for the opponent to connect.
  /// </summary>
  public int connectionTime;

  /// <summary>
  /// 0 none, 1 friends, 2 a request to the current player, 3 a request sent by the current player.
  /// </summary>
  public int friendStatus;
  /// <summary>
  /// 2 when the entry is a friend request waiting for an answer.
  /// </summary>
  public int state;
  /// <summary>
  /// 0 friends, 1 a request from the current player pending, 3 a request to the current player.
  /// </summary>
  public int FriendRequestStateAsInt;

  /// <summary>
  /// Server time of this data, sent back as "updated" so the server can answer 304.
  /// </summary>
  public int lastupdate;
  public int messageCount;
  /// <summary>
  /// Starts as an empty array, so callers can loop over it even when the response has no friends
  /// key.
  /// </summary>
  public PreferencesResponse[] friends = new PreferencesResponse[0];
  /// <summary>
  /// The profile's XP bar: the player's points, the points its level starts and the next level
  /// starts at; and the band its skill rating falls in (Consts.UserData keeps them).
  /// </summary>
  public int twoWinsPoints;
  public int pointsPrevLevel;
  public int pointsNextLevel;
  public int skillRatingLevel;

  public PreferencesResponse ()
  {
  }

  /// <summary>
  /// Hands the table to CommonResponse; neither constructor adds any work of its own.
  /// </summary>
  public PreferencesResponse (Hashtable response) : base(response)
  {
  }
  /// <summary>
  /// Fills this type's fields after base.FromJson. Because absent keys leave fields alone, calling
  /// it again with a partial table updates only the fields that table sends.
  /// </summary>
  public override void FromJson (Hashtable response)
  {
    base.FromJson(response);
    // Every block below follows the same pattern: test Contains, then cast. A key that is present
    // but holds another type makes the cast throw, and the fields after it are left unparsed.
    if (response.Contains(Fields.Common.ET_HEALTH))
    {
      this.health = (int)response[Fields.Common.ET_HEALTH];
    }
    if (response.Contains(Fields.Preferences.HERO))
    {
      this.hero = (string)response[Fields.Preferences.HERO];
    }
    if (response.Contains(Fields.Preferences.HERO_NAME))
    {
      this.heroName = (string)response[Fields.Preferences.HERO_NAME];
    }
    if (response.Contains(Fields.Preferences.LEVEL))
    {
      this.level = (int)response[Fields.Preferences.LEVEL];
    }
    if (response.Contains(Fields.Common.EXPERIENCE))
    {
      this.experience = (int)response[Fields.Common.EXPERIENCE];
    }
    if (response.Contains(Fields.Common.CURRENT_LEAGUE_EXPERIENCE))
    {
      this.currentLeagueExperience = (int)response[Fields.Common.CURRENT_LEAGUE_EXPERIENCE];
    }
    if (response.Contains(Fields.Preferences.CURRENT_LEAGUE))
    {
      this.currentLeague = (int)response[Fields.Preferences.CURRENT_LEAGUE];
    }
    if (response.Contains(Fields.Common.ET_HEALTH_MAX))
    {
      this.healthMax = (int)response[Fields.Common.ET_HEALTH_MAX];
    }
    if (response.Contains(Fields.Preferences.REWARD_HEALTH_MAX))
    {
      this.rewardHealthMax = (int)response[Fields.Preferences.REWARD_HEALTH_MAX];
    }
    if (response.Contains(Fields.Preferences.REWARD_HEALTH))
    {
      this.rewardHealth = (int)response[Fields.Preferences.REWARD_HEALTH];
    }
    if (response.Contains(Fields.Preferences.USER_ITEM_UPGRADES))
    {
      // The value must be an ArrayList; MiniJsonExtensions.toArray turns each element into a
      // PreferencesResponse.
      this.userItemUpgrades = MiniJsonExtensions.toArray<PreferencesResponse>((ArrayList)response[Fields.Preferences.USER_ITEM_UPGRADES]);
    }
    if (response.Contains(Fields.Preferences.REFERENCES))
    {
      this.references = (int)response[Fields.Preferences.REFERENCES];
    }
    if (response.Contains(Fields.Preferences.CURRENCY1))
    {
      this.currency1 = (int)response[Fields.Preferences.CURRENCY1];
    }
    if (response.Contains(Fields.Preferences.GAME_AUTH_AND_ID))
    {
      this.gameAuthAndId = (string)response[Fields.Preferences.GAME_AUTH_AND_ID];
    }
    if (response.Contains(Fields.Preferences.OUT_BATTLE_AUTH_AND_ID))
    {
      this.outBattleAuthAndId = (string)response[Fields.Preferences.OUT_BATTLE_AUTH_AND_ID];
    }
    if (response.Contains(Fields.Preferences.BAN_UNBAN_TIMESTAMP))
    {
      // This is the one long field here, and it is read through the GetLong extension instead of a
      // cast.
      this.banUnbanTimestamp = response.GetLong (Fields.Preferences.BAN_UNBAN_TIMESTAMP);
    }
    if (response.Contains(Fields.Preferences.LOCALE))
    {
      this.locale = (string)response[Fields.Preferences.LOCALE];
    }
    if (response.Contains(Fields.Preferences.IS_MAIL_CONNECTED))
    {
      // For example, 1 gives true, while 0 or 2 give false.
      this.isMailConnected = (int)response[Fields.Preferences.IS_MAIL_CONNECTED] == 1; 
    }
    if (response.Contains(Fields.Preferences.HAS_VIP_STATUS))
    {
      this.hasClassicVipStatus = (int)response[Fields.Preferences.HAS_VIP_STATUS]; 
    }
    if (response.Contains(Fields.Preferences.HAS_VIP_STATUS_CHANGED))
    {
      // Stored as the raw number, with no bool conversion.
      this.hasClassicVipStatusChanged = (int)response[Fields.Preferences.HAS_VIP_STATUS_CHANGED]; 
    }
    if (response.Contains(Fields.Preferences.VIP_END_DATE))
    {
      // The VIP end-date key fills a field named in minutes; the number is copied as sent, with no
      // conversion.
      this.classicVipExpirationMinutes = (int)response[Fields.Preferences.VIP_END_DATE]; 
    }
    if (response.Contains(Fields.Preferences.EMAIL_SENT))
    {
      this.hasEmailReward = (int)response[Fields.Preferences.EMAIL_SENT];
    }
    if (response.Contains(Fields.Preferences.DAILY_COMBO))
    {
      this.dailyCombo = (int)response[Fields.Preferences.DAILY_COMBO];
    }
    if (response.Contains(Fields.Preferences.DAILY_COMBO_DIFFERENCE))
    {
        this.dailyComboDifference = (int)response[Fields.Preferences.DAILY_COMBO_DIFFERENCE];
    }
    if (response.Contains(Fields.Preferences.EVENT_WHEEL))
    {
        this.eventWheel = (int)response[Fields.Preferences.EVENT_WHEEL];
    }
    if (response.Contains(Fields.Preferences.LAST_PHYSICAL_ATTACK_TIME))
    {
      this.lastPhysicaAttackTime =(int) response[Fields.Preferences.LAST_PHYSICAL_ATTACK_TIME];
    }
    if (response.Contains(Fields.Preferences.IS_DEVELOPER_MODE))
    {
      this.isDeveloperMode = (int)response[Fields.Preferences.IS_DEVELOPER_MODE];
    }
    if (response.Contains(Fields.Preferences.DEFENCE_TURRET))
    {
        this.turretStatus = (int)response[Fields.Preferences.DEFENCE_TURRET];
    }
    if (response.Contains(Fields.Preferences.ENERGY_PACK_STATUS))
    {
        this.energyPackResponseResult = (int)response[Fields.Preferences.ENERGY_PACK_STATUS];
    }
    if (response.Contains(Fields.Preferences.REWARD_ENERGY))
    {
        this.rewardEnergy = (int)response[Fields.Preferences.REWARD_ENERGY];
    }
    if (response.Contains(Fields.Preferences.ENERGY))
    {
        this.energy = (int)response[Fields.Preferences.ENERGY];
    }
    // From here on the keys are plain string literals rather than Fields constants; they carry the
    // account and standing values shared by profile, friend and opponent entries.
    if (response.Contains("id"))
    {
      this.id = (int)response["id"];
    }
    if (response.Contains("nickname"))
    {
      this.nickname = (string)response["nickname"];
    }
    if (response.Contains("facebookId"))
    {
      // Read through the GetString extension rather than a string cast, unlike the other string
      // fields.
      this.facebookId = response.GetString("facebookId");
    }
    if (response.Contains("platformId"))
    {
      this.platformId = (int)response["platformId"];
    }
    if (response.Contains("userType"))
    {
      this.userType = (int)response["userType"];
    }
    if (response.Contains("avatarUID"))
    {
      this.avatarUID = (int)response["avatarUID"];
    }
    if (response.Contains("teamColorUID"))
    {
      this.teamColorUID = (int)response["teamColorUID"];
    }
    if (response.Contains("rank"))
    {
      this.rank = (int)response["rank"];
    }
    if (response.Contains("elo"))
    {
      this.elo = (int)response["elo"];
    }
    if (response.Contains("rating"))
    {
      this.rating = (int)response["rating"];
    }
    if (response.Contains("honor"))
    {
      this.honor = (int)response["honor"];
    }
    if (response.Contains("money"))
    {
      this.money = (int)response["money"];
    }
    if (response.Contains("wins"))
    {
      this.wins = (int)response["wins"];
    }
    if (response.Contains("losses"))
    {
      this.losses = (int)response["losses"];
    }
    if (response.Contains("gamesplayed"))
    {
      this.gamesplayed = (int)response["gamesplayed"];
    }
    if (response.Contains("coins"))
    {
      this.coins = (int)response["coins"];
    }
    if (response.Contains("gems"))
    {
      this.gems = (int)response["gems"];
    }
    if (response.Contains("tickets"))
    {
      this.tickets = (int)response["tickets"];
    }
    if (response.Contains("technology"))
    {
      this.technology = (string)response["technology"];
    }
    if (response.Contains("firstmatchwon"))
    {
      this.firstmatchwon = (int)response["firstmatchwon"];
    }
    if (response.Contains("firstfriendadded"))
    {
      this.firstfriendadded = (int)response["firstfriendadded"];
    }
    if (response.Contains("videotutorial"))
    {
      this.videotutorial = (int)response["videotutorial"];
    }
    if (response.Contains("lastblitzping"))
    {
      this.lastblitzping = (int)response["lastblitzping"];
    }
    if (response.Contains("blitz"))
    {
      // Only the value 1 counts as available, as with the other flags.
      this.IsAllowableBlitz = (int)response["blitz"] == 1;
    }
    if (response.Contains("friendStatus"))
    {
      this.friendStatus = (int)response["friendStatus"];
    }
    if (response.Contains("state"))
    {
      this.state = (int)response["state"];
    }
    if (response.Contains("friendRequestState"))
    {
      // The key is "friendRequestState", and the raw number is kept in the AsInt field.
      this.FriendRequestStateAsInt = (int)response["friendRequestState"];
    }
    if (response.Contains("lastupdate"))
    {
      this.lastupdate = (int)response["lastupdate"];
    }
    if (response.Contains("messageCount"))
    {
      this.messageCount = (int)response["messageCount"];
    }
    if (response.Contains("friends"))
    {
      // Each friend entry is parsed as another PreferencesResponse.
      this.friends = MiniJsonExtensions.toArray<PreferencesResponse>((ArrayList)response["friends"]);
    }
    if (response.Contains("connectionTime"))
    {
      this.connectionTime = (int)response["connectionTime"];
    }
    // Only twoWinsPoints is checked. When it is present, the other three keys are read without a
    // check, so they must arrive with it; a missing one gives null from the indexer, and the int
    // cast then throws.
    if (response.Contains(Consts.UserData.twoWinsPoints))
    {
      this.twoWinsPoints = (int)response[Consts.UserData.twoWinsPoints];
      this.pointsPrevLevel = (int)response[Consts.UserData.pointsPrevLevel];
      this.pointsNextLevel = (int)response[Consts.UserData.pointsNextLevel];
      this.skillRatingLevel = (int)response[Consts.UserData.skillRatingLevel];
    }
  }
}

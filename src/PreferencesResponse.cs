using System.Collections;
using System;

/// <summary>
/// Player state read from the server; keys that are absent leave the current value in place.
/// </summary>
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
  public PreferencesResponse[] userItemUpgrades;
  public int references;
  public int currency1;
  public string gameAuthAndId;
  public string outBattleAuthAndId;
  public long banUnbanTimestamp;
  /// <summary>
  /// Defaults to 1 when the server sends no developer mode key.
  /// </summary>
  public int isDeveloperMode = 1;

  /// <summary>
  /// -1 stays when the response has no turret key.
  /// </summary>
  public int turretStatus = -1;
  public int hasClassicVipStatus = 0;
  public int hasClassicVipStatusChanged;

  public int dailyCombo;
  public int dailyComboDifference;
  public int eventWheel;
  public string locale;
  public int classicVipExpirationMinutes;
  public bool isMailConnected;
  public int hasEmailReward;
  public int lastPhysicaAttackTime;

  public int energyPackResponseResult;
  public int rewardEnergy;
  public int energy;

  public PreferencesResponse ()
  {
  }

  public PreferencesResponse (Hashtable response) : base(response)
  {
  }
  /// <summary>
  /// Each present key is read with a direct cast, so a value of another type throws.
  /// </summary>
  public override void FromJson (Hashtable response)
  {
    // Common fields are read first.
    base.FromJson(response);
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
      // Each upgrade entry is parsed as another PreferencesResponse.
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
      // Read through GetLong because the timestamp may not fit in an int.
      this.banUnbanTimestamp = response.GetLong (Fields.Preferences.BAN_UNBAN_TIMESTAMP);
    }
    if (response.Contains(Fields.Preferences.LOCALE))
    {
      this.locale = (string)response[Fields.Preferences.LOCALE];
    }
    if (response.Contains(Fields.Preferences.IS_MAIL_CONNECTED))
    {
      // Only the value 1 counts as connected; any other number is false.
      this.isMailConnected = (int)response[Fields.Preferences.IS_MAIL_CONNECTED] == 1; 
    }
    if (response.Contains(Fields.Preferences.HAS_VIP_STATUS))
    {
      this.hasClassicVipStatus = (int)response[Fields.Preferences.HAS_VIP_STATUS]; 
    }
    if (response.Contains(Fields.Preferences.HAS_VIP_STATUS_CHANGED))
    {
      this.hasClassicVipStatusChanged = (int)response[Fields.Preferences.HAS_VIP_STATUS_CHANGED]; 
    }
    if (response.Contains(Fields.Preferences.VIP_END_DATE))
    {
      // Filled from the VIP end-date key but stored as a count of minutes.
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
        // Only written when present, so an older difference survives a response without it.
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
  }
}

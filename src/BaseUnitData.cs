/*
 * Holds a unit's tunable settings and reads and writes them as sparse JSON. FromJson sets a field
 * only when its key is present, so absent keys keep the initializer values. ToJsonObject writes a
 * field only when it differs from the same field on DEFAULT. The two directions agree only while
 * DEFAULT keeps the initial values of a fresh instance. Several JSON keys differ in case from
 * their field names, such as isFlying, isBuilding and isTraining.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseUnitData : JsonInterface
{
	/// <summary>
	/// Baseline for ToJsonObject. Changing it changes which fields get written, and a field left
	/// out then reads back as its initializer rather than as DEFAULT's altered value.
	/// </summary>
	public static readonly BaseUnitData DEFAULT = new BaseUnitData();

	public int UID;
	public bool isPlayer;
	public bool IsBuilding;
	public bool IsTraining;
	public bool IsFlying;
	public bool IsInvincible;
	public int campId;
	public bool isHigh;
	public int buildingId;
	public int teamId;

	/// <summary>
	/// Non-zero defaults like these are omitted on save while unchanged: HP 100 writes no key,
	/// while HP 80 writes "HP": 80.
	/// </summary>
	public int HP = 100;
	public int cost = -1;
	public bool happy = true;
	public bool witchArms = true;
	public bool marcoBio = true;
	public bool herakles = true;
	public bool armor = true;
	public float speed = 2f;

	/// <summary>
	/// Tag
	/// </summary>
	public string tag = string.Empty;
	/// <summary>
	/// Starts empty with zero capacity; FromJson swaps in a new list when abilities are present.
	/// </summary>
	public List<Ability> abilities = new List<Ability>(0);

	public List<UnitEventHandler> eventHandlers = new List<UnitEventHandler>();
	/// <summary>
	/// Serialized as a nested object under the key pi; FromJson replaces this instance with one
	/// built from that object.
	/// </summary>
	public UnitInfo pi = new UnitInfo();


	/// <summary>
	/// Defaults to int.MaxValue, so a level is written only once it is set lower.
	/// </summary>
	public int level = 2147483647;

	/// <summary>
	/// Unit settings BaseUnit loads; their starting values are BaseUnit's own, since loading DEFAULT
	/// sets every one of them. A savedCurrentHealth below 0 means no health was saved.
	/// </summary>
	public int speedRotate;
	public bool isObstacle = true;
	public bool isKnockbackable = true;
	public bool isPullable = true;
	public bool isEmpty;
	public bool ignoreTrigger;
	public bool preventLoss;
	public bool isVisible = true;
	public bool autoStomp;
	/// <summary>
	/// Omitted unless a cap is set; for example, 500 writes "healthLimit": 500.
	/// </summary>
	public int healthLimit = int.MaxValue;
	public int targetRank;
	public int attackRank;
	public bool canBeUpgraded = true;
	public bool gainImmortality;
	public int savedCurrentHealth = -1;
	/// <summary>
	/// Set on the data a placed unit is loaded from: the unit's copy of the cached data, not saved.
	/// </summary>
	public bool UnitGUIDisCacheAICopy;

	/// <summary>
	/// Each present value is cast straight to the field's type, so the Hashtable must hold ints,
	/// bools and strings in those slots. Only speed is read through GetFloat. Lists and UnitInfo
	/// are rebuilt through the MiniJson helpers.
	/// </summary>
	public override void FromJson(System.Collections.Hashtable data)
	{
		if (data.Contains("UID"))
			UID = (int)data["UID"];
		if (data.Contains("isPlayer"))
			isPlayer = (bool)data["isPlayer"];
		if (data.Contains("HP"))
			HP = (int)data["HP"];
		if (data.Contains("cost"))
			cost = (int)data["cost"];
		if (data.Contains("witchArms"))
			witchArms = (bool)data["witchArms"];
		if (data.Contains("marcoBio"))
			marcoBio = (bool)data["marcoBio"];
		if (data.Contains("herakles"))
			herakles = (bool)data["herakles"];
		if (data.Contains("happy"))
			happy = (bool)data["happy"];
		if (data.Contains("armor"))
			armor = (bool)data["armor"];
		if (data.Contains("isFlying"))
			IsFlying = (bool)data["isFlying"];
		if (data.Contains("isBuilding"))
			IsBuilding = (bool)data["isBuilding"];
		if (data.Contains("isTraining"))
			IsTraining = (bool)data["isTraining"];
		if (data.Contains("speed"))
			speed = data.GetFloat("speed");
		if (data.Contains("tag"))
			tag = (string)data["tag"];
		if (data.Contains("buildingId"))
			buildingId = (int)data["buildingId"];
		// Replaces the whole list rather than appending to it, so the initializer's list is
		// discarded when the key exists.
		if (data.Contains("abilities"))
			abilities = ((System.Collections.ArrayList)data["abilities"]).toList<Ability>();
		if (data.Contains("eventHandlers"))
			eventHandlers = ((System.Collections.ArrayList)data["eventHandlers"]).toList<UnitEventHandler>();
		if (data.Contains("pi"))
			pi = MiniJsonExtensions.toObject<UnitInfo>((System.Collections.Hashtable)data["pi"]);
		if (data.Contains("IsInvincible"))
			IsInvincible = (bool)data["IsInvincible"];
		if (data.Contains("level"))
			level = (int)data["level"];
		if (data.Contains("campId"))
			campId = (int)data["campId"];
		if (data.Contains("teamId"))
			teamId = (int)data["teamId"];
		if (data.Contains("speedRotate"))
			speedRotate = (int)data["speedRotate"];
		if (data.Contains("isObstacle"))
			isObstacle = (bool)data["isObstacle"];
		if (data.Contains("isKnockbackable"))
			isKnockbackable = (bool)data["isKnockbackable"];
		if (data.Contains("isPullable"))
			isPullable = (bool)data["isPullable"];
		if (data.Contains("isEmpty"))
			isEmpty = (bool)data["isEmpty"];
		if (data.Contains("ignoreTrigger"))
			ignoreTrigger = (bool)data["ignoreTrigger"];
		if (data.Contains("preventLoss"))
			preventLoss = (bool)data["preventLoss"];
		if (data.Contains("isVisible"))
			isVisible = (bool)data["isVisible"];
		if (data.Contains("autoStomp"))
			autoStomp = (bool)data["autoStomp"];
		if (data.Contains("healthLimit"))
			healthLimit = (int)data["healthLimit"];
		if (data.Contains("targetRank"))
			targetRank = (int)data["targetRank"];
		if (data.Contains("attackRank"))
			attackRank = (int)data["attackRank"];
		if (data.Contains("canBeUpgraded"))
			canBeUpgraded = (bool)data["canBeUpgraded"];
		if (data.Contains("gainImmortality"))
			gainImmortality = (bool)data["gainImmortality"];
		if (data.Contains("savedCurrentHealth"))
			savedCurrentHealth = (int)data["savedCurrentHealth"];
	}

	/// <summary>
	/// Sparse write that skips any field equal to DEFAULT's: cost -1 and isVisible true add
	/// nothing, while teamId 3 adds "teamId": 3.
	/// </summary>
	public override void ToJsonObject(System.Collections.Hashtable data)
	{
		if (UID != DEFAULT.UID)
			data["UID"] = (int)UID;
		if (isPlayer != DEFAULT.isPlayer)
			data["isPlayer"] = (bool)isPlayer;
		if (HP != DEFAULT.HP)
			data["HP"] = (int)HP;
		if (cost != DEFAULT.cost)
			data["cost"] = (int)cost;
		if (witchArms != DEFAULT.witchArms)
			data["witchArms"] = (bool)witchArms;
		if (marcoBio != DEFAULT.marcoBio)
			data["marcoBio"] = (bool)marcoBio;
		if (herakles != DEFAULT.herakles)
			data["herakles"] = (bool)herakles;
		if (happy != DEFAULT.happy)
			data["happy"] = (bool)happy;
		if (armor != DEFAULT.armor)
			data["armor"] = (bool)armor;
		if (IsFlying != DEFAULT.IsFlying)
			data["isFlying"] = (bool)IsFlying;
		if (IsBuilding != DEFAULT.IsBuilding)
			data["isBuilding"] = (bool)IsBuilding;
		if (IsTraining != DEFAULT.IsTraining)
			data["isTraining"] = (bool)IsTraining;
		// Exact float comparison, so any speed other than 2f, however close, is written.
		if (speed != DEFAULT.speed)
			data["speed"] = (float)speed;
		if (tag != DEFAULT.tag)
			data["tag"] = (string)tag;
		if (buildingId != DEFAULT.buildingId)
			data["buildingId"] = (int)buildingId;
		// These three compare references, not contents. An instance holding its own list or
		// UnitInfo differs from DEFAULT's and is written even when empty.
		if (abilities != DEFAULT.abilities)
			data["abilities"] = abilities;
		if (eventHandlers != DEFAULT.eventHandlers)
			data["eventHandlers"] = eventHandlers;
		if (pi != DEFAULT.pi)
			data["pi"] = pi;
		if (IsInvincible != DEFAULT.IsInvincible)
			data["IsInvincible"] = (bool)IsInvincible;
		if (level != DEFAULT.level)
			data["level"] = (int)level;
		if (campId != DEFAULT.campId)
			data["campId"] = (int)campId;
		if (teamId != DEFAULT.teamId)
			data["teamId"] = (int)teamId;
		if (speedRotate != DEFAULT.speedRotate)
			data["speedRotate"] = (int)speedRotate;
		if (isObstacle != DEFAULT.isObstacle)
			data["isObstacle"] = (bool)isObstacle;
		if (isKnockbackable != DEFAULT.isKnockbackable)
			data["isKnockbackable"] = (bool)isKnockbackable;
		if (isPullable != DEFAULT.isPullable)
			data["isPullable"] = (bool)isPullable;
		if (isEmpty != DEFAULT.isEmpty)
			data["isEmpty"] = (bool)isEmpty;
		if (ignoreTrigger != DEFAULT.ignoreTrigger)
			data["ignoreTrigger"] = (bool)ignoreTrigger;
		if (preventLoss != DEFAULT.preventLoss)
			data["preventLoss"] = (bool)preventLoss;
		if (isVisible != DEFAULT.isVisible)
			data["isVisible"] = (bool)isVisible;
		if (autoStomp != DEFAULT.autoStomp)
			data["autoStomp"] = (bool)autoStomp;
		if (healthLimit != DEFAULT.healthLimit)
			data["healthLimit"] = (int)healthLimit;
		if (targetRank != DEFAULT.targetRank)
			data["targetRank"] = (int)targetRank;
		if (attackRank != DEFAULT.attackRank)
			data["attackRank"] = (int)attackRank;
		if (canBeUpgraded != DEFAULT.canBeUpgraded)
			data["canBeUpgraded"] = (bool)canBeUpgraded;
		if (gainImmortality != DEFAULT.gainImmortality)
			data["gainImmortality"] = (bool)gainImmortality;
		// Written only when not -1, so entries without a stored health carry no key and read back
		// as -1.
		if (savedCurrentHealth != DEFAULT.savedCurrentHealth)
			data["savedCurrentHealth"] = (int)savedCurrentHealth;
	}
	
}

/*
 * Holds the settings of one grid item and moves them to and from a Hashtable keyed by
 * ProtocolKeys. The settings are position, type and model ids, team, health, armor, abilities and
 * a set of flags. FromJson overwrites only the fields whose key is present, so a missing key
 * leaves a field at its current value; on a new instance that is its initializer. ToJsonObject
 * writes a key only when the field differs from the static DEFAULT instance, so an omitted key
 * reads back as the same default. Clone builds a separate instance and fills it with fresh copies
 * of every ability.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The field initializers are the values DEFAULT holds and ToJsonObject leaves out, so changing one
/// changes which keys get written.
/// </summary>
public class HexGridItemData : JsonInterface
{
	public int tileTypesUID;

	public int typeID;

	public int modelID;

	public bool isStatic;

	public bool isCurse;

	public bool isHealer;

	public bool ignoreTrigger;

	public int rotationMask;

	public bool callTakeDamage;

	/// <summary>
	/// Starts at Point.origoPoint and is read from a nested table under POINT rather than from a
	/// plain value.
	/// </summary>
	public Point pos = Point.origoPoint;

	/// <summary>
	/// Starts at 100, the same as currentHealth, so a new item has currentHealth equal to
	/// maxHealth.
	/// </summary>
	public int maxHealth = 100;

	public bool isSpawned = true;

	public bool spawnFreeTiles = true;

	public bool destroyFreeTiles = true;

	public Team Team = Team.NONE;

	public int armor = 100;

	/// <summary>
	/// Each instance owns its own list: Clone fills the new list with copies, and FromJson replaces
	/// the whole list instead of adding to it.
	/// </summary>
	public List<AbilityData> abilitiesData = new List<AbilityData>();

	public bool displayUnit = true;

	/// <summary>
	/// Defaults to int.MaxValue, so an item that never sets it writes no MAXSPAWNCOUNT key.
	/// </summary>
	public int maxSpawnCount = int.MaxValue;

	public bool isByHimself = true;

	public int id;

	public int rotation;

	public bool immortal;

	public int currentHealth = 100;

	public bool isObstacle = true;

	public bool isVisibleForOpponent = true;

	public bool isKnockbackable = true;

	public bool isPullable = true;

	public bool isEmpty;

	public bool preventLoss;

	public bool autoStomp;

	/// <summary>
	/// Defaults to int.MaxValue, so HEALTHLIMIT is written only after it is set to some other
	/// value.
	/// </summary>
	public int healthLimit = int.MaxValue;

	public bool canBeUpgraded = true;

	public int knockoutDeathTurnCounter;

	/// <summary>
	/// Serves as the baseline for ToJsonObject. Changing its fields changes which keys every
	/// instance writes, and older tables that left a key out would then read back a different
	/// value.
	/// </summary>
	public static readonly HexGridItemData DEFAULT = new HexGridItemData();

	/// <summary>
	/// Copies every field one by one onto a new instance. A field added to the class must also be
	/// added here, or the clone keeps that field's initializer value.
	/// </summary>
	public HexGridItemData Clone()
	{
		HexGridItemData hexGridItemData = new HexGridItemData();
		hexGridItemData.tileTypesUID = tileTypesUID;
		hexGridItemData.pos = pos;
		hexGridItemData.typeID = typeID;
		hexGridItemData.modelID = modelID;
		hexGridItemData.isStatic = isStatic;
		hexGridItemData.maxHealth = maxHealth;
		hexGridItemData.isSpawned = isSpawned;
		hexGridItemData.spawnFreeTiles = spawnFreeTiles;
		hexGridItemData.destroyFreeTiles = destroyFreeTiles;
		hexGridItemData.isCurse = isCurse;
		hexGridItemData.isHealer = isHealer;
		hexGridItemData.Team = Team;
		hexGridItemData.armor = armor;
		hexGridItemData.rotationMask = rotationMask;
		hexGridItemData.ignoreTrigger = ignoreTrigger;
		hexGridItemData.callTakeDamage = callTakeDamage;
		hexGridItemData.maxSpawnCount = maxSpawnCount;
		hexGridItemData.displayUnit = displayUnit;
		hexGridItemData.isByHimself = isByHimself;
		hexGridItemData.id = id;
		hexGridItemData.rotation = rotation;
		hexGridItemData.immortal = immortal;
		hexGridItemData.currentHealth = currentHealth;
		hexGridItemData.isObstacle = isObstacle;
		hexGridItemData.isVisibleForOpponent = isVisibleForOpponent;
		hexGridItemData.isKnockbackable = isKnockbackable;
		hexGridItemData.isPullable = isPullable;
		hexGridItemData.isEmpty = isEmpty;
		hexGridItemData.preventLoss = preventLoss;
		hexGridItemData.autoStomp = autoStomp;
		hexGridItemData.healthLimit = healthLimit;
		hexGridItemData.canBeUpgraded = canBeUpgraded;
		hexGridItemData.knockoutDeathTurnCounter = knockoutDeathTurnCounter;
		// The new instance starts with its own empty list, and each entry added is the result of
		// AbilityData.Clone rather than the same reference, so the two items never share a list.
		foreach (AbilityData abilitiesDatum in abilitiesData)
		{
			hexGridItemData.abilitiesData.Add(abilitiesDatum.Clone());
		}
		return hexGridItemData;
	}

	public HexGridItemData()
	{
	}

	public HexGridItemData(Hashtable json) : base(json)
	{
	}

	/// <summary>
	/// Every key is optional and is checked with Contains before it is read. Values are unboxed
	/// with (int) or (bool) casts, so a present value of any other boxed type, such as a long,
	/// throws InvalidCastException and the remaining keys are not read.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if (json.Contains((object)ProtocolKeys.TILETYPESUID))
		{
			tileTypesUID = (int)json[(object)ProtocolKeys.TILETYPESUID];
		}
		if (json.Contains((object)global::ProtocolKeys.POINT))
		{
			// POINT must hold a nested Hashtable, which MiniJsonExtensions.toObject turns into a
			// Point; any other value type fails the cast.
			pos = MiniJsonExtensions.toObject<Point>((Hashtable)json[(object)global::ProtocolKeys.POINT]);
		}
		if (json.Contains((object)ProtocolKeys.TYPEID))
		{
			typeID = (int)json[(object)ProtocolKeys.TYPEID];
		}
		if (json.Contains((object)ProtocolKeys.MODEL))
		{
			modelID = (int)json[(object)ProtocolKeys.MODEL];
		}
		if (json.Contains((object)ProtocolKeys.ISSTATIC))
		{
			isStatic = (bool)json[(object)ProtocolKeys.ISSTATIC];
		}
		if (json.Contains((object)ProtocolKeys.ISHEALER))
		{
			isHealer = (bool)json[(object)ProtocolKeys.ISHEALER];
		}
		if (json.Contains((object)ProtocolKeys.MAXHP))
		{
			maxHealth = (int)json[(object)ProtocolKeys.MAXHP];
		}
		if (json.Contains((object)ProtocolKeys.ISSPAWNED))
		{
			isSpawned = (bool)json[(object)ProtocolKeys.ISSPAWNED];
		}
		if (json.Contains((object)ProtocolKeys.SPAWNTILES))
		{
			spawnFreeTiles = (bool)json[(object)ProtocolKeys.SPAWNTILES];
		}
		if (json.Contains((object)ProtocolKeys.DESTROYTILES))
		{
			destroyFreeTiles = (bool)json[(object)ProtocolKeys.DESTROYTILES];
		}
		if (json.Contains((object)ProtocolKeys.ISCURSE))
		{
			isCurse = (bool)json[(object)ProtocolKeys.ISCURSE];
		}
		if (json.Contains((object)ProtocolKeys.TEAM))
		{
			// The team arrives as an int and is cast to the Team enum. An int outside the enum's
			// named values is still accepted as it is.
			Team = (Team)(int)json[(object)ProtocolKeys.TEAM];
		}
		if (json.Contains((object)ProtocolKeys.ARMOR))
		{
			armor = (int)json[(object)ProtocolKeys.ARMOR];
		}
		if (json.Contains((object)ProtocolKeys.ABILITIES))
		{
			// ABILITIES must be an ArrayList; MiniJsonExtensions.toList converts its entries, and
			// the result replaces the current list.
			abilitiesData = MiniJsonExtensions.toList<AbilityData>((ArrayList)json[(object)ProtocolKeys.ABILITIES]);
		}
		if (json.Contains((object)ProtocolKeys.MAXSPAWNCOUNT))
		{
			maxSpawnCount = (int)json[(object)ProtocolKeys.MAXSPAWNCOUNT];
		}
		if (json.Contains((object)ProtocolKeys.DISPLAYUNIT))
		{
			displayUnit = (bool)json[(object)ProtocolKeys.DISPLAYUNIT];
		}
		if (json.Contains((object)ProtocolKeys.ISBYHIMSELF))
		{
			isByHimself = (bool)json[(object)ProtocolKeys.ISBYHIMSELF];
		}
		if (json.Contains((object)ProtocolKeys.ROTATIONMASK))
		{
			rotationMask = (int)json[(object)ProtocolKeys.ROTATIONMASK];
		}
		if (json.Contains((object)ProtocolKeys.CALLTAKEDAMAGE))
		{
			callTakeDamage = (bool)json[(object)ProtocolKeys.CALLTAKEDAMAGE];
		}
		if (json.Contains((object)ProtocolKeys.IGNORE))
		{
			ignoreTrigger = (bool)json[(object)ProtocolKeys.IGNORE];
		}
		if (json.Contains((object)ProtocolKeys.ID))
		{
			id = (int)json[(object)ProtocolKeys.ID];
		}
		if (json.Contains((object)ProtocolKeys.ROTATION))
		{
			rotation = (int)json[(object)ProtocolKeys.ROTATION];
		}
		if (json.Contains((object)ProtocolKeys.IMMORTAL))
		{
			immortal = (bool)json[(object)ProtocolKeys.IMMORTAL];
		}
		if (json.Contains((object)ProtocolKeys.CURRENTHP))
		{
			currentHealth = (int)json[(object)ProtocolKeys.CURRENTHP];
		}
		if (json.Contains((object)ProtocolKeys.ISOBSTACLE))
		{
			isObstacle = (bool)json[(object)ProtocolKeys.ISOBSTACLE];
		}
		if (json.Contains((object)ProtocolKeys.ISVISIBLE))
		{
			isVisibleForOpponent = (bool)json[(object)ProtocolKeys.ISVISIBLE];
		}
		if (json.Contains((object)ProtocolKeys.ISKNOCKBACKABLE))
		{
			isKnockbackable = (bool)json[(object)ProtocolKeys.ISKNOCKBACKABLE];
		}
		if (json.Contains((object)ProtocolKeys.ISPULLABLE))
		{
			isPullable = (bool)json[(object)ProtocolKeys.ISPULLABLE];
		}
		if (json.Contains((object)ProtocolKeys.ISEMPTY))
		{
			isEmpty = (bool)json[(object)ProtocolKeys.ISEMPTY];
		}
		if (json.Contains((object)ProtocolKeys.PREVENTLOSS))
		{
			preventLoss = (bool)json[(object)ProtocolKeys.PREVENTLOSS];
		}
		if (json.Contains((object)ProtocolKeys.AUTOSTOMP))
		{
			autoStomp = (bool)json[(object)ProtocolKeys.AUTOSTOMP];
		}
		if (json.Contains((object)ProtocolKeys.HEALTHLIMIT))
		{
			healthLimit = (int)json[(object)ProtocolKeys.HEALTHLIMIT];
		}
		if (json.Contains((object)ProtocolKeys.CANBEUPGRADED))
		{
			canBeUpgraded = (bool)json[(object)ProtocolKeys.CANBEUPGRADED];
		}
		if (json.Contains((object)ProtocolKeys.KNOCKOUTCOUNTER))
		{
			knockoutDeathTurnCounter = (int)json[(object)ProtocolKeys.KNOCKOUTCOUNTER];
		}
	}

	/// <summary>
	/// Writes into the caller's table and only adds or overwrites keys. Example: a new item with
	/// typeID 3 and rotation 2 writes TYPEID, ROTATION and ABILITIES, and nothing else.
	/// </summary>
	public override void ToJsonObject(Hashtable json)
	{
		if (tileTypesUID != DEFAULT.tileTypesUID)
		{
			json[(object)ProtocolKeys.TILETYPESUID] = tileTypesUID;
		}
		if (pos != DEFAULT.pos)
		{
			json[(object)ProtocolKeys.POINT] = pos;
		}
		if (typeID != DEFAULT.typeID)
		{
			json[(object)ProtocolKeys.TYPEID] = typeID;
		}
		if (modelID != DEFAULT.modelID)
		{
			json[(object)ProtocolKeys.MODEL] = modelID;
		}
		if (isStatic != DEFAULT.isStatic)
		{
			json[(object)ProtocolKeys.ISSTATIC] = isStatic;
		}
		if (isHealer != DEFAULT.isHealer)
		{
			json[(object)ProtocolKeys.ISHEALER] = isHealer;
		}
		if (maxHealth != DEFAULT.maxHealth)
		{
			json[(object)ProtocolKeys.MAXHP] = maxHealth;
		}
		if (isSpawned != DEFAULT.isSpawned)
		{
			json[(object)ProtocolKeys.ISSPAWNED] = isSpawned;
		}
		if (spawnFreeTiles != DEFAULT.spawnFreeTiles)
		{
			json[(object)ProtocolKeys.SPAWNTILES] = spawnFreeTiles;
		}
		if (destroyFreeTiles != DEFAULT.destroyFreeTiles)
		{
			json[(object)ProtocolKeys.DESTROYTILES] = destroyFreeTiles;
		}
		if (isCurse != DEFAULT.isCurse)
		{
			json[(object)ProtocolKeys.ISCURSE] = isCurse;
		}
		if (Team != DEFAULT.Team)
		{
			json[(object)ProtocolKeys.TEAM] = Team;
		}
		if (armor != DEFAULT.armor)
		{
			json[(object)ProtocolKeys.ARMOR] = armor;
		}
		// Lists compare by reference, and every instance except DEFAULT has its own list, so
		// ABILITIES is written for each item even when its list is empty.
		if (abilitiesData != DEFAULT.abilitiesData)
		{
			json[(object)ProtocolKeys.ABILITIES] = abilitiesData;
		}
		if (maxSpawnCount != DEFAULT.maxSpawnCount)
		{
			json[(object)ProtocolKeys.MAXSPAWNCOUNT] = maxSpawnCount;
		}
		if (displayUnit != DEFAULT.displayUnit)
		{
			json[(object)ProtocolKeys.DISPLAYUNIT] = displayUnit;
		}
		if (isByHimself != DEFAULT.isByHimself)
		{
			json[(object)ProtocolKeys.ISBYHIMSELF] = isByHimself;
		}
		if (rotationMask != DEFAULT.rotationMask)
		{
			json[(object)ProtocolKeys.ROTATIONMASK] = rotationMask;
		}
		if (callTakeDamage != DEFAULT.callTakeDamage)
		{
			json[(object)ProtocolKeys.CALLTAKEDAMAGE] = callTakeDamage;
		}
		if (ignoreTrigger != DEFAULT.ignoreTrigger)
		{
			json[(object)ProtocolKeys.IGNORE] = ignoreTrigger;
		}
		if (id != DEFAULT.id)
		{
			json[(object)ProtocolKeys.ID] = id;
		}
		if (rotation != DEFAULT.rotation)
		{
			json[(object)ProtocolKeys.ROTATION] = rotation;
		}
		if (immortal != DEFAULT.immortal)
		{
			json[(object)ProtocolKeys.IMMORTAL] = immortal;
		}
		if (currentHealth != DEFAULT.currentHealth)
		{
			json[(object)ProtocolKeys.CURRENTHP] = currentHealth;
		}
		if (isObstacle != DEFAULT.isObstacle)
		{
			json[(object)ProtocolKeys.ISOBSTACLE] = isObstacle;
		}
		if (isVisibleForOpponent != DEFAULT.isVisibleForOpponent)
		{
			json[(object)ProtocolKeys.ISVISIBLE] = isVisibleForOpponent;
		}
		if (isKnockbackable != DEFAULT.isKnockbackable)
		{
			json[(object)ProtocolKeys.ISKNOCKBACKABLE] = isKnockbackable;
		}
		if (isPullable != DEFAULT.isPullable)
		{
			json[(object)ProtocolKeys.ISPULLABLE] = isPullable;
		}
		if (isEmpty != DEFAULT.isEmpty)
		{
			json[(object)ProtocolKeys.ISEMPTY] = isEmpty;
		}
		if (preventLoss != DEFAULT.preventLoss)
		{
			json[(object)ProtocolKeys.PREVENTLOSS] = preventLoss;
		}
		if (autoStomp != DEFAULT.autoStomp)
		{
			json[(object)ProtocolKeys.AUTOSTOMP] = autoStomp;
		}
		if (healthLimit != DEFAULT.healthLimit)
		{
			json[(object)ProtocolKeys.HEALTHLIMIT] = healthLimit;
		}
		if (canBeUpgraded != DEFAULT.canBeUpgraded)
		{
			json[(object)ProtocolKeys.CANBEUPGRADED] = canBeUpgraded;
		}
		if (knockoutDeathTurnCounter != DEFAULT.knockoutDeathTurnCounter)
		{
			json[(object)ProtocolKeys.KNOCKOUTCOUNTER] = knockoutDeathTurnCounter;
		}
	}
}

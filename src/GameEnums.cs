/*
 * Shared enumerations for units, abilities, game flow, views and rendering settings. Many set
 * explicit numbers, and the numbers, not the names, are what a cast to or from int keeps, so
 * renumbering a member changes what any existing integer value maps to.
 */
using System;

public enum AbilityApplicationArea {
	SingleCell = 0,
	Circle = 1,
	Range = 2,
	Area = 3,
}

public enum AbilityDuration {
	Permanent = 0,
	Instant = 1,
	Temporal = 2,
}

[Serializable]
public enum AbilityEffectType {
	PhysicalDamage = 0,
	MagicalDamage = 1,
	Heal = 2,
	Move = 3,
	KnockBack = 4,
	Teleport = 5,
	CustomAction = 6,
	/// <summary>
	/// The numbering skips 7 and 8 here and leaves further gaps before 30, 40 and 50; casting a
	/// skipped number such as 7 gives an unnamed value whose ToString is "7", and Enum.IsDefined
	/// returns false for it.
	/// </summary>
	DealAbsorbedDamage = 9,
	SpecialPhysicalDamage = 10,
	SpecialMagicalDamage = 11,
	SimpleHeal = 12,
	EnableUnitProperty = 30,
	DisableUnitProperty = 31,
	AbsorbValue = 32,
	CreateUnit = 40,
	AddAbility = 41,
	RemoveAbility = 42,
	StompUnit = 43,
	RemoveUnit = 44,
	TriggerEvent = 45,
	RemoveOriginatorAbility = 47,
	SpecialStompUnit = 48,
	PhysicalDefenceModifier = 50,
	PhysicalDamageModifier = 51,
	MagicalDefenceModifier = 52,
	MagicalDamageModifier = 53,
	MoveRangeModifier = 54,
	HealthModifier = 55,
	AttackRangeModifier = 56,
}

public enum AbilityType {
	Move = 0,
	Attack = 1,
	Special = 2,
	Other = 3,
}

public enum ActionTarget {
	Owner = 0,
	Target = 1,
	Both = 2,
}

public enum AnimationType {
	NONE = 0,
	IDLE = 1,
	IDLE_SELECTED = 2,
	WALK = 3,
	ATTACK = 4,
	DIE = 5,
	HIT = 6,
	SPAWN = 7,
	KNOCK_BACK = 8,
	ROTATE = 9,
	LOSS = 10,
	WIN = 11,
	HEAL = 12,
	CUSTOM_ACTION = 13,
	PULL = 14,
	CHARGE = 15,
	SPECIALSTOMP = 16,
}

public enum ApplicationTarget {
	Target = 0,
	Owner = 1,
	Self = 2,
}

public enum AttackType {
	Physical = 0,
	Magical = 1,
}

public enum AudioComponentEvent {
	Create = 0,
	Destroy = 1,
}

/// <summary>
/// Starts at 1, so a field left at its default holds 0, a value no member names; DofResolution
/// below does the same starting from 2.
/// </summary>
public enum DofQualitySetting {
	OnlyBackground = 1,
	BackgroundAndForeground = 2,
}

public enum DofResolution {
	High = 2,
	Medium = 3,
	Low = 4,
}

public enum ExecutionFrequency {
	PerOwnerAction = 0,
	PerAnyAction = 1,
	PerTurn = 2,
	PerTrigger = 3,
	PerAttack = 4,
	PerDamage = 5,
	OnUnitCreated = 8,
	CustomEvent = 9,
	OnUnitSpawned = 10,
	PerTurnStart = 11,
	PerTurnEnd = 12,
	OnBeforeReceiveDamage = 13,
	PreAttack = 14,
	OnTeleported = 15,
	OnResolveChanged = 16,
	OnKnockedback = 17,
}

public enum GameCommandState {
	Idle = 0,
	Running = 1,
	Finished = 2,
	Failed = 3,
}

public enum GameMode {
	None = 0,
	HotSeat = 1,
	Challenge = 2,
	Tutorial = 3,
	Online = 4,
	SinglePlayer = 5,
}

public enum GameState {
	Playing = 0,
	Won = 1,
	Lost = 2,
}

/// <summary>
/// Enter is bit 1 and Exit is bit 4, so Enter | Exit is 5 and formats as "Enter, Exit"; no member
/// is 0, so an empty set prints "0".
/// </summary>
[Flags]
public enum GridTriggerEvent {
	Enter = 1,
	Exit = 4,
}

public enum Market {
	None = 0,
	Amazon = 1,
	GooglePlay = 2,
	AppStore = 3,
}

public enum Mirroring {
	none = 0,
	real = 1,
	inverted = 2,
}

public enum ModifierOperation {
	Multiply = 0,
	AddToBaseAbs = 1,
	AddToBasePerc = 2,
	AddToFinalAbs = 3,
	MultiplyScaled = 4,
	AddToBaseAbsScaled = 5,
	AddToBasePercScaled = 6,
	AddToFinalAbsScaled = 7,
}

public enum OnlineGameMode {
	None = 0,
	Blitz = 1,
}

/// <summary>
/// Numbers rise with the level, so relational tests follow declaration order: Quality.Medium (210)
/// &gt;= Quality.Low (200) is true.
/// </summary>
public enum Quality {
	Lowest = 100,
	Poor = 190,
	Low = 200,
	Medium = 210,
	High = 300,
	Highest = 500,
	Development = 10000,
}

/// <summary>
/// These numbers equal Unity's built-in render queue values, so a cast to int gives the queue
/// number Unity uses for that name.
/// </summary>
public enum RenderQueue {
	Background = 1000,
	Geometry = 2000,
	AlphaTest = 2450,
	Transparent = 3000,
	Overlay = 4000,
}

public enum ScoreboardType {
	General = 0,
	Friends = 1,
	Weekly = 2,
}

/// <summary>
/// NONE is 2 rather than 0, so an unassigned Team field defaults to TEAM_1.
/// </summary>
public enum Team {
	TEAM_1 = 0,
	TEAM_2 = 1,
	NONE = 2,
}

public enum TimerType {
	Analog = 0,
	AnalogShort = 1,
	Digital = 2,
	Spinner = 3,
}

public enum TypeOfMission {
	Tutorial = 0,
	Challenge = 1,
}

public enum TypeOfPlaying {
	Always = 0,
	Delay = 1,
}

public enum UnitProperty {
	None = 0,
	IsKnockbackable = 1,
	CanAttack = 2,
	IsVisibleForOpponent = 3,
	CanBeUpgraded = 4,
}

public enum ViewType {
	None = 0,
	Challenge = 1,
	Nickname = 2,
	Settings = 3,
	Setup = 4,
	Shop = 5,
	Signup = 6,
	Splash = 7,
	Login = 8,
	Lobby = 9,
	ExtraCards = 10,
	Profile = 11,
	HotSeat = 12,
	SubChallenges = 13,
	Merge = 14,
	Credits = 15,
	MergeWithFacebook = 16,
	PowerCards = 17,
	CraftCards = 18,
	BoosterPurchased = 19,
	CardsUsage = 20,
	Leaderboards = 21,
	Blitz = 22,
	SelectTeam = 23,
	MissionPacks = 24,
	Ranks = 25,
}

/// <summary>
/// The flag a team config flies (its "Flag" element); the achievements count wins by it.
/// </summary>
public enum TeamFlag {
	None = 0,
	Blue = 1,
	Brown = 2,
	Green = 3,
}

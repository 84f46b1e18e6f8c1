/*
 * Describes one unit's stats and text and converts them to and from a Hashtable. FromJson
 * overwrites only the fields whose keys are present, while ToJsonObject writes only the fields
 * that differ from the shared DEFAULT instance. A fresh object loaded from another's output
 * therefore ends up equal to it. Equality compares every field, and the four key properties are
 * built from unitId.
 */
using System;
using System.Collections;

public class UnitInfo : JsonInterface {
    /// <summary>
    /// The action id of the unit-info action (GameTurn.ExtraActionIDByText).
    /// </summary>
    public const string API_PREFIX = "UnitInfo";

    /// <summary>
    /// The two kinds of damage a unit's attack deals (damageType).
    /// </summary>
    public const string PHYSICAL = "PHYSICAL";

    public const string MAGIC = "MAGIC";

    /// <summary>
    /// Unlike the text fields it defaults to null, so ToJsonObject writes it whenever it is
    /// non-null, even when it is empty.
    /// </summary>
    public string unitId;

    public string displayName = string.Empty;

    public string description = string.Empty;

    public string flavorText = string.Empty;

    public int cost;

    public int attack;

    public string unitType = string.Empty;

    public int health;

    public int armor;

    public int speed;

    public int range;

    public int rarity;

    /// <summary>
    /// Resources path of the unit's picture.
    /// </summary>
    public string imagePath = string.Empty;

    /// <summary>
    /// The kind of damage attack deals: PHYSICAL or MAGIC.
    /// </summary>
    public string damageType = PHYSICAL;

    public int magicalDefence;

    /// <summary>
    /// The nearest distance the unit can attack at; range is the farthest.
    /// </summary>
    public int attackRangeMin;

    /// <summary>
    /// Name of the unit's component class (e.g. "UnitWarden").
    /// </summary>
    public string unitClass = string.Empty;

    /// <summary>
    /// Each key is a fixed prefix plus the upper-cased id, or empty when unitId is null or empty;
    /// for example, unitId "archer" gives the prefix followed by "ARCHER".
    /// </summary>
    public string NameKey {
        get => string.IsNullOrEmpty(unitId) ? string.Empty : ac.lk(1168650131) + unitId.ToUpper();
    }

    public string DescriptionKey {
        get => string.IsNullOrEmpty(unitId) ? string.Empty : ac.lk(1168658530) + unitId.ToUpper();
    }

    public string FlavorTextKey {
        get => string.IsNullOrEmpty(unitId) ? string.Empty : ac.lk(1168658548) + unitId.ToUpper();
    }

    public string AbilityKey {
        get => string.IsNullOrEmpty(unitId) ? string.Empty : ac.lk(1168658508) + unitId.ToUpper();
    }

    /// <summary>
    /// Holds the default value of every field; ToJsonObject compares against it, so changing its
    /// fields changes which entries get written.
    /// </summary>
    public static UnitInfo DEFAULT = new UnitInfo();

    /// <summary>
    /// True exactly when unitId is non-empty, since a non-empty id always yields a non-empty key.
    /// </summary>
    public bool HasNameKey() {
        return !string.IsNullOrEmpty(NameKey);
    }

    /// <summary>
    /// Integer fields are unboxed with (int), so those entries must hold boxed ints; a long or
    /// double value throws InvalidCastException. The last five keys are literal names rather than
    /// ac.lk results.
    /// </summary>
    public override void FromJson(Hashtable data) {
        if (data.Contains(ac.lk(1168675090))) {
            unitId = (string)data[ac.lk(1168675090)];
        }
        if (data.Contains(ac.lk(1168675098))) {
            displayName = (string)data[ac.lk(1168675098)];
        }
        if (data.Contains(ac.lk(1168675298))) {
            description = (string)data[ac.lk(1168675298)];
        }
        if (data.Contains(ac.lk(1168675306))) {
            flavorText = (string)data[ac.lk(1168675306)];
        }
        if (data.Contains(ac.lk(1168675314))) {
            cost = (int)data[ac.lk(1168675314)];
        }
        if (data.Contains(ac.lk(1168675268))) {
            attack = (int)data[ac.lk(1168675268)];
        }
        if (data.Contains(ac.lk(1168675276))) {
            unitType = (string)data[ac.lk(1168675276)];
        }
        if (data.Contains(ac.lk(1168675284))) {
            health = (int)data[ac.lk(1168675284)];
        }
        if (data.Contains(ac.lk(1168675292))) {
            armor = (int)data[ac.lk(1168675292)];
        }
        if (data.Contains(ac.lk(1168675236))) {
            speed = (int)data[ac.lk(1168675236)];
        }
        if (data.Contains(ac.lk(1168675244))) {
            range = (int)data[ac.lk(1168675244)];
        }
        if (data.Contains(ac.lk(1168675252))) {
            rarity = (int)data[ac.lk(1168675252)];
        }
        if (data.Contains("imagePath")) {
            imagePath = (string)data["imagePath"];
        }
        if (data.Contains("damageType")) {
            damageType = (string)data["damageType"];
        }
        if (data.Contains("magicalDefence")) {
            magicalDefence = (int)data["magicalDefence"];
        }
        if (data.Contains("attackRangeMin")) {
            attackRangeMin = (int)data["attackRangeMin"];
        }
        if (data.Contains("unitClass")) {
            unitClass = (string)data["unitClass"];
        }
    }

    /// <summary>
    /// Keys already in data are not removed. For example, damageType is written only when it is not
    /// PHYSICAL, and a cost of 0 is left out.
    /// </summary>
    public override void ToJsonObject(Hashtable data) {
        if (unitId != DEFAULT.unitId) {
            data[ac.lk(1168675090)] = unitId;
        }
        if (displayName != DEFAULT.displayName) {
            data[ac.lk(1168675098)] = displayName;
        }
        if (description != DEFAULT.description) {
            data[ac.lk(1168675298)] = description;
        }
        if (flavorText != DEFAULT.flavorText) {
            data[ac.lk(1168675306)] = flavorText;
        }
        if (cost != DEFAULT.cost) {
            data[ac.lk(1168675314)] = cost;
        }
        if (attack != DEFAULT.attack) {
            data[ac.lk(1168675268)] = attack;
        }
        if (unitType != DEFAULT.unitType) {
            data[ac.lk(1168675276)] = unitType;
        }
        if (health != DEFAULT.health) {
            data[ac.lk(1168675284)] = health;
        }
        if (armor != DEFAULT.armor) {
            data[ac.lk(1168675292)] = armor;
        }
        if (speed != DEFAULT.speed) {
            data[ac.lk(1168675236)] = speed;
        }
        if (range != DEFAULT.range) {
            data[ac.lk(1168675244)] = range;
        }
        if (rarity != DEFAULT.rarity) {
            data[ac.lk(1168675252)] = rarity;
        }
        if (imagePath != DEFAULT.imagePath) {
            data["imagePath"] = imagePath;
        }
        if (damageType != DEFAULT.damageType) {
            data["damageType"] = damageType;
        }
        if (magicalDefence != DEFAULT.magicalDefence) {
            data["magicalDefence"] = magicalDefence;
        }
        if (attackRangeMin != DEFAULT.attackRangeMin) {
            data["attackRangeMin"] = attackRangeMin;
        }
        if (unitClass != DEFAULT.unitClass) {
            data["unitClass"] = unitClass;
        }
    }

    /// <summary>
    /// Compares all 17 fields that FromJson and ToJsonObject handle, with strings compared by
    /// ordinal value and case-sensitively. Any null or non-UnitInfo argument gives false.
    /// </summary>
    public override bool Equals(object other) {
        if (other is UnitInfo && ((UnitInfo)other).unitId == unitId && ((UnitInfo)other).displayName == displayName && ((UnitInfo)other).description == description && ((UnitInfo)other).flavorText == flavorText && ((UnitInfo)other).cost == cost && ((UnitInfo)other).attack == attack && ((UnitInfo)other).unitType == unitType && ((UnitInfo)other).health == health && ((UnitInfo)other).armor == armor && ((UnitInfo)other).speed == speed && ((UnitInfo)other).range == range && ((UnitInfo)other).rarity == rarity && ((UnitInfo)other).imagePath == imagePath && ((UnitInfo)other).damageType == damageType && ((UnitInfo)other).magicalDefence == magicalDefence && ((UnitInfo)other).attackRangeMin == attackRangeMin && ((UnitInfo)other).unitClass == unitClass) {
            return true;
        }
        return false;
    }

    public override int GetHashCode() {
        return ToJsonString().GetHashCode();
    }

    /// <summary>
    /// ReferenceEquals avoids calling these overloads recursively. Two nulls are equal and a single
    /// null is unequal; otherwise Equals decides.
    /// </summary>
    public static bool operator != (UnitInfo first, UnitInfo second) {
        return !(ReferenceEquals(first, null) ? ReferenceEquals(second, null) : first.Equals(second));
    }

    public static bool operator == (UnitInfo first, UnitInfo second) {
        return ReferenceEquals(first, null) ? ReferenceEquals(second, null) : first.Equals(second);
    }
}

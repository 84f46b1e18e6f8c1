// Keys of the JSON the game reads from and writes to the server and its data files.

public static class Fields
{
	/// <summary>
	/// The nested classes only group keys by where they are used; the grouping is not part of the
	/// string, which is all the data sees.
	/// </summary>
	public static class Common
	{
		/// <summary>
		/// CURRENT_LEAGUE_EXPERIENCE and EXPERIENCE are separate keys, each read on its own.
		/// </summary>
		public const string CURRENT_LEAGUE_EXPERIENCE = "CURRENT_LEAGUE_EXPERIENCE";
		public const string ET_HEALTH = "ET_HEALTH";
		public const string ET_HEALTH_MAX = "ET_HEALTH_MAX";
		public const string EXPERIENCE = "EXPERIENCE";
	}

	/// <summary>
	/// A key renamed here changes what is both written and read, so a value saved under the old
	/// spelling is no longer found.
	/// </summary>
	public static class Preferences
	{
		public const string BAN_UNBAN_TIMESTAMP = "BAN_UNBAN_TIMESTAMP";
		public const string CURRENCY1 = "CURRENCY1";
		public const string CURRENT_LEAGUE = "CURRENT_LEAGUE";
		public const string DAILY_COMBO = "DAILY_COMBO";
		public const string DAILY_COMBO_DIFFERENCE = "DAILY_COMBO_DIFFERENCE";
		public const string DEFENCE_TURRET = "DEFENCE_TURRET";
		public const string EMAIL_SENT = "EMAIL_SENT";
		public const string ENERGY = "ENERGY";
		public const string ENERGY_PACK_STATUS = "ENERGY_PACK_STATUS";
		public const string EVENT_WHEEL = "EVENT_WHEEL";
		public const string GAME_AUTH_AND_ID = "GAME_AUTH_AND_ID";
		public const string HAS_VIP_STATUS = "HAS_VIP_STATUS";
		public const string HAS_VIP_STATUS_CHANGED = "HAS_VIP_STATUS_CHANGED";
		public const string HERO = "HERO";
		public const string HERO_NAME = "HERO_NAME";
		public const string IS_DEVELOPER_MODE = "IS_DEVELOPER_MODE";
		public const string IS_MAIL_CONNECTED = "IS_MAIL_CONNECTED";
		public const string LAST_PHYSICAL_ATTACK_TIME = "LAST_PHYSICAL_ATTACK_TIME";
		public const string LEVEL = "LEVEL";
		public const string LOCALE = "LOCALE";
		public const string OUT_BATTLE_AUTH_AND_ID = "OUT_BATTLE_AUTH_AND_ID";
		public const string REFERENCES = "REFERENCES";
		public const string REWARD_ENERGY = "REWARD_ENERGY";
		public const string REWARD_HEALTH = "REWARD_HEALTH";
		public const string REWARD_HEALTH_MAX = "REWARD_HEALTH_MAX";
		public const string USER_ITEM_UPGRADES = "USER_ITEM_UPGRADES";
		public const string VIP_END_DATE = "VIP_END_DATE";
	}

	/// <summary>
	/// The separate per-store name keys let one product record hold a name for each store side by
	/// side.
	/// </summary>
	public static class Product
	{
		public const string ADDITIONAL_STORE_NAME = "ADDITIONAL_STORE_NAME";
		public const string AMOUNT_OF_GOLD = "AMOUNT_OF_GOLD";
		public const string BUNDLE_UID = "BUNDLE_UID";
		public const string COIN_COST = "COIN_COST";
		public const string CONTENT = "CONTENT";
		public const string EXPERIENCE_POINTS = "EXPERIENCE_POINTS";
		public const string GAME_CENTER_NAME = "GAME_CENTER_NAME";
		public const string GOOGLE_PLAY_NAME = "GOOGLE_PLAY_NAME";
		/// <summary>
		/// The same string as ProtocolKeys.ID; which class a caller takes it from makes no
		/// difference to the key.
		/// </summary>
		public const string ID = "ID";
		public const string IS_FREE = "IS_FREE";
		public const string MONEY_IN_BANK = "MONEY_IN_BANK";
		public const string PREMIUM_COST = "PREMIUM_COST";
		public const string SKU = "SKU";
		public const string STATUS = "STATUS";
		public const string WINDOWS_STORE_FORMAL_NAME = "WINDOWS_STORE_FORMAL_NAME";
		public const string WINDOWS_STORE_NAME = "WINDOWS_STORE_NAME";
		/// <summary>
		/// From here the keys no longer follow alphabetical order, so check the whole class before
		/// adding one; two constants with the same string compile without complaint.
		/// </summary>
		public const string NAME = "NAME";
		public const string DESCRIPTION = "DESCRIPTION";
		public const string CATEGORY = "CATEGORY";
		public const string ASSET = "ASSET";
		public const string QUANTITY = "QUANTITY";
		public const string QUANTITY_OWN_LIMIT = "QUANTITY_OWN_LIMIT";
		public const string GRANTED = "GRANTED";
		public const string CONSUMABLE = "CONSUMABLE";
		public const string INCREMENTAL = "INCREMENTAL";
		public const string UNLIMITED = "UNLIMITED";
		public const string IQTY = "IQTY";
		public const string UNLOCKED = "UNLOCKED";
		public const string SELECTED = "SELECTED";
		public const string VIP_RESTRICTED = "VIP_RESTRICTED";
		public const string PRICE_CASH = "PRICE_CASH";
	}
}

/// <summary>
/// Being const, these strings can label the cases of a switch over a key read from the data; single
/// letters and PascalCase names are both matched exactly as written.
/// </summary>
public static class ParseKeys
{
	public const string BID = "BID";
	public const string DEF = "DEF";
	public const string E = "E";
	public const string F8 = "F8";
	public const string HCA = "HCA";
	public const string HDB = "HDB";
	public const string HDC = "HDC";
	public const string HDD = "HDD";
	public const string HEA = "HEA";
	public const string HGB = "HGB";
	public const string HIM = "HIM";
	public const string HMO = "HMO";
	public const string HNC = "HNC";
	public const string HNI = "HNI";
	public const string J = "J";
	public const string Location = "Location";
	public const string O = "O";
	public const string P = "P";
	public const string PlayerReward = "PlayerReward";
	public const string ProfileUID = "ProfileUID";
	public const string Q = "Q";
	public const string R = "R";
	public const string S = "S";
	public const string TMH = "TMH";
	public const string TOF = "TOF";
	public const string Teller = "Teller";
	public const string U = "U";
	public const string V = "V";
	public const string W = "W";
	/// <summary>
	/// Lower case, unlike the rest; C# string equality and the default dictionary comparer are
	/// case-sensitive, so it does not match an upper-case X.
	/// </summary>
	public const string x = "x";
}

/// <summary>
/// Upper case with the words run together (ISKNOCKBACKABLE, MAXSPAWNCOUNT) instead of Fields'
/// underscores, and the data must spell them the same way.
/// </summary>
public static class ProtocolKeys
{
	public const string ABILITIES = "ABILITIES";
	public const string ARMOR = "ARMOR";
	public const string CALLTAKEDAMAGE = "CALLTAKEDAMAGE";
	public const string DESTROYTILES = "DESTROYTILES";
	public const string DISPLAYUNIT = "DISPLAYUNIT";
	public const string IGNORE = "IGNORE";
	public const string ISBYHIMSELF = "ISBYHIMSELF";
	public const string ISCURSE = "ISCURSE";
	public const string ISHEALER = "ISHEALER";
	public const string ISSPAWNED = "ISSPAWNED";
	public const string ISSTATIC = "ISSTATIC";
	public const string MAXHP = "MAXHP";
	public const string MAXSPAWNCOUNT = "MAXSPAWNCOUNT";
	public const string MODEL = "MODEL";
	public const string POINT = "POINT";
	public const string ROTATIONMASK = "ROTATIONMASK";
	public const string SPAWNTILES = "SPAWNTILES";
	public const string TEAM = "TEAM";
	public const string TILETYPESUID = "TILETYPESUID";
	public const string TYPEID = "TYPEID";
	/// <summary>
	/// ID, ROTATION and the keys after it are appended out of alphabetical order; ROTATION and
	/// ROTATIONMASK are separate keys, the shorter not matching the longer.
	/// </summary>
	public const string ID = "ID";
	public const string ROTATION = "ROTATION";
	public const string IMMORTAL = "IMMORTAL";
	public const string CURRENTHP = "CURRENTHP";
	public const string ISOBSTACLE = "ISOBSTACLE";
	public const string ISVISIBLE = "ISVISIBLE";
	public const string ISKNOCKBACKABLE = "ISKNOCKBACKABLE";
	public const string ISPULLABLE = "ISPULLABLE";
	public const string ISEMPTY = "ISEMPTY";
	public const string PREVENTLOSS = "PREVENTLOSS";
	public const string AUTOSTOMP = "AUTOSTOMP";
	public const string HEALTHLIMIT = "HEALTHLIMIT";
	public const string CANBEUPGRADED = "CANBEUPGRADED";
	public const string KNOCKOUTCOUNTER = "KNOCKOUTCOUNTER";
}

/// <summary>
/// camelCase keys; string comparison is case-sensitive, so these never stand in for an upper-case
/// key made of the same letters.
/// </summary>
public static class Param
{
	public const string ability = "ability";
	public const string animation = "animation";
	public const string applicationValueCalculated = "applicationValueCalculated";
	public const string areaCells = "areaCells";
	public const string description = "description";
	public const string effectBaseValueProperty = "effectBaseValueProperty";
	public const string effectOperation = "effectOperation";
	public const string effectValueExpression = "effectValueExpression";
	public const string excludeAbilities = "excludeAbilities";
	public const string excludeSelf = "excludeSelf";
	public const string executeString = "executeString";
	public const string haveSubeffect = "haveSubeffect";
	public const string icon = "icon";
	public const string ignoreDefence = "ignoreDefence";
	public const string ownerIsChooseTarget = "ownerIsChooseTarget";
	public const string runFunctionOnLoad = "runFunctionOnLoad";
	public const string subEffects = "subEffects";
	public const string targetArea = "targetArea";
	public const string targetAreaRange = "targetAreaRange";
	public const string teleportState = "teleportState";
	public const string transactionFrom = "transactionFrom";
	public const string transactionTo = "transactionTo";
	public const string type = "type";
	public const string value = "value";
}

/// <summary>
/// Mixed case as written, with UID kept in capitals at the end of actionUID and cardUID.
/// </summary>
public static class ClientServerConstants
{
	public const string actionUID = "actionUID";
	public const string cardUID = "cardUID";
	public const string destinationPoint = "destinationPoint";
	public const string sourcePoint = "sourcePoint";
}

public static class CommonFields
{
	public const string LAST_UPDATE = "LAST_UPDATE";
	public const string PRODUCTS = "PRODUCTS";
	public const string UI_ORDER = "UI_ORDER";
	public const string ACCOUNT_BALANCE = "ACCOUNT_BALANCE";
	public const string COINS = "COINS";
}

/// <summary>
/// JsonKey, one letter shorter, is a separate class below; REWARDS lives there, not here.
/// </summary>
public static class JsonKeys
{
	public const string COUNT = "COUNT";
	public const string STEP = "STEP";
	public const string UID = "UID";
}

public static class JsonKey
{
	public const string REWARDS = "REWARDS";
}

/// <summary>
/// Reached as DataKey.Deck.cards; lower case, so it does not match CARDS.
/// </summary>
public static class DataKey
{
	public static class Deck
	{
		public const string cards = "cards";
	}
}

public static class AccessResponseKeys
{
	/// <summary>
	/// Lower-case keys of the socket configuration response, each read by its exact spelling.
	/// </summary>
	public static class SocketConfigResponse
	{
		public const string host = "host";
		public const string server = "server";
		public const string port = "port";
		public const string jiddPeroid = "jiddPeroid";
	}
}

/// <summary>
/// Upper-case keys in the same style as Fields.
/// </summary>
public static class RequestParams
{
	public const string ACTIONS_COUNT = "ACTIONS_COUNT";
	public const string ELIGIBLE_MOVE = "ELIGIBLE_MOVE";
	public const string GAME_ID = "GAME_ID";
	public const string LAST_ACTION = "LAST_ACTION";
}

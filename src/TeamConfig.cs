using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class TeamConfig : BaseProductConfig
{
	[XmlElement("Id")]
	public int id;

	[XmlElement("ShortId")]
	public int shortId;

	[XmlElement("ShortName")]
	public string shortName;

	[XmlElement("Description")]
	public string description;

	[XmlElement("LongDescription")]
	public string longDescription;

	[XmlElement("TeamBonus")]
	public string teamBonus;

	[XmlElement("LargeIcon")]
	public string largeIcon;

	[XmlElement("SetupIcon")]
	public string setupIcon;

	[XmlElement("StoreIcon")]
	public string storeIcon;

	[XmlElement("HUDIcon")]
	public string hudIcon;

	[XmlElement("StorePicture")]
	public string storePicture;

	[XmlElement("Path")]
	public string path;

	[XmlArray("Environments"), XmlArrayItem("Environment")]
	public int[] environments;

	[XmlElement("RingGirl")]
	public string ringGirl;

	[XmlElement("FreeToUnlockText")]
	public string FreeToUnlockText;

	[XmlElement("DefaultAvatarID")]
	public int defaultAvatarID;

	[XmlIgnore]
	private GameObject ringGirlPrefab;

	/// <summary>
	/// Read from the "IsFullDeck" element as an int, defaulting to 25 when absent.
	/// </summary>
	[XmlElement("IsFullDeck")]
	public int isFullDeck = 25;

	[XmlArray("Units"), XmlArrayItem("Unit")]
	public List<StoreUnitInfo> units = new List<StoreUnitInfo>(0);

	/// <summary>
	/// Loads the ring girl prefab on first access and keeps it until UnloadRingGirl is called.
	/// </summary>
	public GameObject RingGirlPrefab
	{
		get
		{
			if (this.ringGirlPrefab == null)
			{
				this.ringGirlPrefab = (ResourcesHelper.Load(this.ringGirl, typeof(GameObject)) as GameObject);
			}
			return this.ringGirlPrefab;
		}
	}

	public void UnloadRingGirl()
	{
		if (this.ringGirlPrefab != null)
		{
			ResourcesHelper.Unload(this.ringGirlPrefab);
			this.ringGirlPrefab = null;
		}
	}

	/// <summary>
	/// Picks one listed environment uniformly; a null or empty list falls back to
	/// MapEnvironment.DEFAULT_ENVIRONMENT_UID.
	/// </summary>
	public MapEnvironment GetRandomEnvironment()
	{
		int environmentUid = MapEnvironment.DEFAULT_ENVIRONMENT_UID;
		if (this.environments != null && this.environments.Length > 0)
		{
			// Random.Range with int arguments excludes the upper bound, so the index stays within
			// 0..Length-1.
			environmentUid = this.environments[Random.Range(0, this.environments.Length)];
		}
		return GameMapCacheManager.Instance.GetMapEnvironmentByUID(environmentUid);
	}

	/// <summary>
	/// Copies only identity, text and some icon fields; largeIcon, setupIcon, environments,
	/// ringGirl, units and others keep their current values.
	/// </summary>
	public void CopyFrom(TeamConfig other)
	{
		this.id = other.id;
		this.isFullDeck = other.isFullDeck;
		this.shortId = other.shortId;
		this.name = other.name;
		this.description = other.description;
		this.longDescription = other.longDescription;
		this.shortName = other.shortName;
		this.icon = other.icon;
		this.storeIcon = other.storeIcon;
		this.hudIcon = other.hudIcon;
		this.storePicture = other.storePicture;
		this.path = other.path;
	}

	/// <summary>The id of the team this one is sold in a bundle with; 0 when it is sold alone.</summary>
	[XmlElement("BundleId")]
	public int bundle_id;

	/// <summary>The flag the team flies ("Flag": Blue, Brown or Green).</summary>
	[XmlElement("Flag")]
	public TeamFlag flag;

	/// <summary>The team whose deck this team's units play ("DeckId"); 0 means the team's own.</summary>
	[XmlElement("DeckId")]
	public int deckTeamId;

	public int deckId
	{
		get { return deckTeamId != 0 ? deckTeamId : id; }
	}

	/// <summary>
	/// Registers the team's name key again under its current sku, as the loader does.
	/// </summary>
	public void UpdateData()
	{
		BaseProductConfig.nameIDs[this.sku] = this.name;
	}

	/// <summary>Prefab path of the round splash shown when the turn passes to this team.</summary>
	[XmlElement("SwitcherView")]
	public string switcherView;

	[XmlIgnore]
	private GameObject _switcherViewPrefab;

	/// <summary>
	/// Loads the round splash prefab on first access and keeps it, as RingGirlPrefab does.
	/// </summary>
	public GameObject switcherViewPrefab
	{
		get
		{
			if (this._switcherViewPrefab == null)
			{
				this._switcherViewPrefab = (ResourcesHelper.Load(this.switcherView, typeof(GameObject)) as GameObject);
			}
			return this._switcherViewPrefab;
		}
	}

	/// <summary>Sprite name of the back of this team's cards.</summary>
	[XmlElement("CardBackSprite")]
	public string cardBackSpriteName;

	/// <summary>Texture paths of the pictures shown on this team's card backs.</summary>
	[XmlArray("CardBacks"), XmlArrayItem("CardBack")]
	public string[] cardBacks;

	/// <summary>
	/// One of cardBacks picked uniformly; empty when the team lists none.
	/// </summary>
	public string RandomCardBackPath
	{
		get
		{
			if (this.cardBacks == null || this.cardBacks.Length == 0)
			{
				return string.Empty;
			}
			return this.cardBacks[Random.Range(0, this.cardBacks.Length)];
		}
	}
}

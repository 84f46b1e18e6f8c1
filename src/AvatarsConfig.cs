using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The avatar packs and the avatars they hold, loaded from the "AvatarsConfig" resource on first
/// access. The local player's avatar is the one whose UID is saved under
/// Constants.KeySelectedAvatarID; an unknown or unsaved UID stands for the default avatar.
/// </summary>
public class AvatarsConfig
{
	private static AvatarsConfig _instance;

	[XmlElement("DefaultAvatarUID")]
	public int defaultAvatarUID;

	[XmlArray("AvatarPacks"), XmlArrayItem("AvatarPack")]
	public List<AvatarPack> avatarPacks = new List<AvatarPack>();

	private bool boundOnAchievementsLoaded;

	public static AvatarsConfig Instance
	{
		get
		{
			if (_instance == null)
			{
				TextAsset textAsset = ResourcesHelper.Load("AvatarsConfig", typeof(TextAsset)) as TextAsset;
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(AvatarsConfig), new XmlRootAttribute("AvatarsConfig"));
				using (TextReader textReader = new StringReader(textAsset.text))
				{
					_instance = xmlSerializer.Deserialize(textReader) as AvatarsConfig;
				}
			}
			// Trophy rewards can grant avatar packs, so the saved avatar is checked again whenever
			// trophies are synced, for as long as the menu uses the config (GUIController unbinds it
			// when it goes; the next use binds it again).
			if (!_instance.boundOnAchievementsLoaded)
			{
				Messenger.AddListener(Constants.OnTrophiesSynced, _instance.SaveAvatarToParties);
				_instance.boundOnAchievementsLoaded = true;
			}
			return _instance;
		}
	}

	public void UnbindOnAchievementsLoaded()
	{
		Messenger.RemoveListener(Constants.OnTrophiesSynced, SaveAvatarToParties);
		boundOnAchievementsLoaded = false;
	}

	public int GetDefaultAvatarUID()
	{
		return defaultAvatarUID;
	}

	/// <summary>
	/// Returns the avatar with that UID, or the default avatar when no pack holds it (-1 stands for
	/// an opponent not known yet).
	/// </summary>
	public Avatar GetAvatarByUID(int uid)
	{
		Avatar avatar = FindAvatar(uid);
		return avatar != null ? avatar : FindAvatar(defaultAvatarUID);
	}

	public Avatar GetCurrentAvatar()
	{
		return GetAvatarByUID(PlayerPrefsExt.GetInt(Constants.KeySelectedAvatarID, defaultAvatarUID));
	}

	/// <summary>
	/// Any enabled avatar of any pack, each as likely as the others.
	/// </summary>
	public Avatar GetRandomAvatarItem()
	{
		List<Avatar> all = new List<Avatar>();
		foreach (AvatarPack pack in avatarPacks)
		{
			all.AddRange(pack.avatars.FindAll((Avatar item) => item.Enabled));
		}
		return all.Count > 0 ? all[Random.Range(0, all.Count)] : GetAvatarByUID(defaultAvatarUID);
	}

	/// <summary>
	/// The pack sold under that product id (its sku), or null.
	/// </summary>
	public AvatarPack GetById(string id)
	{
		return avatarPacks.Find((AvatarPack pack) => pack.sku == id);
	}

	/// <summary>
	/// Makes the saved avatar one that exists: an unknown saved UID is replaced by the default one,
	/// and the profile is marked for upload so the server and the opponents see the same avatar.
	/// </summary>
	public void SaveAvatarToParties()
	{
		int saved = PlayerPrefsExt.GetInt(Constants.KeySelectedAvatarID, defaultAvatarUID);
		if (FindAvatar(saved) == null || !PlayerPrefsExt.HasKey(Constants.KeySelectedAvatarID))
		{
			PlayerPrefsExt.SetInt(Constants.KeySelectedAvatarID, GetCurrentAvatar().uid);
			PlayerPrefsExt.Save();
			NetworkController.IsProfileDirty = true;
		}
	}

	/// <summary>
	/// Drops every avatar texture loaded so far; each loads again on its next use.
	/// </summary>
	public void ClearAvatarsSpritesMap()
	{
		foreach (AvatarPack pack in avatarPacks)
		{
			foreach (Avatar avatar in pack.avatars)
			{
				avatar.ReleaseTextures();
			}
		}
	}

	private Avatar FindAvatar(int uid)
	{
		foreach (AvatarPack pack in avatarPacks)
		{
			Avatar avatar = pack.avatars.Find((Avatar item) => item.uid == uid);
			if (avatar != null)
			{
				return avatar;
			}
		}
		return null;
	}
}

/*
 * Holds an avatar's UID and icon paths, mapped to XML elements, and loads each texture through
 * ResourcesHelper on first access, caching it until ReleaseTextures unloads it.
 */
using System.Xml.Serialization;

using UnityEngine;

public class Avatar
{
	[XmlElement("UID")]
	public int uid;
	
	[XmlElement("Icon")]
	public string IconPath;

	[XmlElement("BigIcon")]
	public string BigIconPath;

	[XmlIgnore]
	private Texture _bigIconTexture;

	[XmlIgnore]
	private Texture _iconTexture;

	public bool Enabled = true;

	[XmlIgnore]
	public bool vip;

    public Avatar()
	{
	}

	public Texture BigIconTexture
	{
		get
		{
			// A failed load leaves the field null, so every later read tries loading again.
			if (_bigIconTexture == null)
			{
				_bigIconTexture = ResourcesHelper.Load(BigIconPath, typeof(Texture)) as Texture;
			}
			return _bigIconTexture;
		}
	}

	public Texture IconTexture
	{
		get
		{
			if (_iconTexture == null)
			{
				_iconTexture = ResourcesHelper.Load(IconPath, typeof(Texture)) as Texture;
			}
			return _iconTexture;
		}
	}

	public void ReleaseTextures()
	{
		if (_bigIconTexture != null)
		{
			ResourcesHelper.Unload(_bigIconTexture);
			// Nulling after unloading lets the next BigIconTexture read load the texture again.
			_bigIconTexture = null;
		}
		
		if (_iconTexture != null)
		{
			ResourcesHelper.Unload(_iconTexture);
			_iconTexture = null;
		}
	}

}

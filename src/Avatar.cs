using System.Xml.Serialization;

using UnityEngine;

/// <summary>
/// Textures load on first access and stay cached until ReleaseTextures is called.
/// </summary>
public class Avatar
{
	[XmlElement("UID")]
	public int Uid;
	
	[XmlElement("Icon")]
	public string IconPath;

	[XmlElement("BigIcon")]
	public string BigIconPath;

	[XmlIgnore]
	private Texture _bigIconTexture;

	[XmlIgnore]
	private Texture _iconTexture;

	public bool Enabled = true;

    public Avatar()
	{
	}

	public Texture BigIconTexture
	{
		get
		{
			if (_bigIconTexture == null)
			{
				// A failed load stays null, so every access retries it.
				_bigIconTexture = ResourcesHelper.GetResource(BigIconPath, typeof(Texture)) as Texture;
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
				_iconTexture = ResourcesHelper.GetResource(IconPath, typeof(Texture)) as Texture;
			}
			return _iconTexture;
		}
	}

	/// <summary>
	/// Clearing the fields lets the next access load the textures again.
	/// </summary>
	public void ReleaseTextures()
	{
		if (_bigIconTexture != null)
		{
			ResourcesHelper.DestroyResource(_bigIconTexture);
			_bigIconTexture = null;
		}
		
		if (_iconTexture != null)
		{
			ResourcesHelper.DestroyResource(_iconTexture);
			_iconTexture = null;
		}
	}

}

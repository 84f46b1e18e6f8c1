// Stand-in for NGUI's UIAtlas: a material whose texture holds many sprites, and the list of those sprites.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material mMaterial;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();
	[SerializeField] float mPixelSize = 1f;

	public Material spriteMaterial
	{
		get { return mMaterial; }
		set { mMaterial = value; }
	}

	/// <summary>Size of one atlas pixel in widget units.</summary>
	public float pixelSize
	{
		get { return mPixelSize; }
		set { mPixelSize = Mathf.Clamp(value, 0.25f, 4f); }
	}

	/// <summary>True when the material's shader expects colours with premultiplied alpha.</summary>
	public bool premultipliedAlpha
	{
		get
		{
			Material mat = spriteMaterial;
			return mat != null && mat.shader != null && mat.shader.name.Contains("Premultiplied");
		}
	}

	/// <summary>The sprite of that name, or null.</summary>
	public UISpriteData GetSprite (string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < mSprites.Count; ++i)
		{
			UISpriteData sp = mSprites[i];
			if (sp != null && sp.name == name) return sp;
		}
		return null;
	}
}

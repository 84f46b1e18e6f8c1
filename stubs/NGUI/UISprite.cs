// Stand-in for NGUI's UISprite: a widget showing a named sprite of an atlas; keeps atlas, sprite name and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum FillDirection
	{
		Horizontal,
		Vertical,
		Radial90,
		Radial180,
		Radial360,
	}

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] float mFillAmount = 1f;
	[SerializeField] bool mFillCenter = true;

	/// <summary>The atlas entry of spriteName, looked up when first needed.</summary>
	protected UISpriteData mSprite;

	/// <summary>The sprite's outer and inner (border-less) rectangles, in texture coordinates once filled.</summary>
	protected Rect mOuterUV = new Rect();
	protected Rect mInnerUV = new Rect();

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set
		{
			if (mAtlas != value)
			{
				mAtlas = value;
				mSprite = null;
				mChanged = true;
			}
		}
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (mSpriteName != value)
			{
				mSpriteName = value;
				mSprite = null;
				mChanged = true;
			}
		}
	}

	/// <summary>How much of the sprite is shown, 0 to 1.</summary>
	public float fillAmount
	{
		get { return mFillAmount; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mFillAmount != val)
			{
				mFillAmount = val;
				mChanged = true;
			}
		}
	}

	/// <summary>Whether the centre of a sliced sprite is drawn.</summary>
	public bool fillCenter
	{
		get { return mFillCenter; }
		set
		{
			if (mFillCenter != value)
			{
				mFillCenter = value;
				mChanged = true;
			}
		}
	}

	/// <summary>The atlas entry of spriteName; null without an atlas or when the atlas has no such sprite.</summary>
	public UISpriteData GetAtlasSprite ()
	{
		if (mSprite == null && mAtlas != null && !string.IsNullOrEmpty(mSpriteName))
			mSprite = mAtlas.GetSprite(mSpriteName);
		return mSprite;
	}

	/// <summary>One quad over the drawing rectangle, textured with the sprite's part of the atlas.</summary>
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		Texture tex = mainTexture;
		UISpriteData sp = GetAtlasSprite();
		if (tex == null || sp == null) return;
		mOuterUV = NGUIMath.ConvertToTexCoords(new Rect(sp.x, sp.y, sp.width, sp.height), tex.width, tex.height);
		Vector4 d = drawingDimensions;
		verts.Add(new Vector3(d.x, d.y)); uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMin));
		verts.Add(new Vector3(d.x, d.w)); uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMax));
		verts.Add(new Vector3(d.z, d.w)); uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMax));
		verts.Add(new Vector3(d.z, d.y)); uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMin));
		Color c = color;
		c.a = finalAlpha;
		Color32 col = atlas.premultipliedAlpha ? NGUITools.ApplyPMA(c) : c;
		for (int i = 0; i < 4; i++) cols.Add(col);
	}

	public override Material material { get { return mAtlas != null ? mAtlas.spriteMaterial : null; } }

	public override Vector4 border
	{
		get
		{
			UISpriteData sp = GetAtlasSprite();
			if (sp == null) return Vector4.zero;
			return new Vector4(sp.borderLeft, sp.borderBottom, sp.borderRight, sp.borderTop);
		}
	}

	/// <summary>Also sizes the widget to the sprite's pixels.</summary>
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect();
		UISpriteData sp = GetAtlasSprite();
		if (sp == null) return;
		float pixelSize = mAtlas.pixelSize;
		width = Mathf.RoundToInt(sp.width * pixelSize);
		height = Mathf.RoundToInt(sp.height * pixelSize);
	}
}

// Stand-in for NGUI's UIWidget: the base of sprites, textures and labels. Keeps colour, alpha, depth, size and pivot;
// nothing is drawn, but the widget's rectangle and corners are computed from them.
using UnityEngine;

public class UIWidget : UIRect
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;

	/// <summary>Set when something that changes the geometry was changed; cleared when the widget is filled again.</summary>
	protected bool mChanged = true;

	public Color color
	{
		get { return mColor; }
		set
		{
			if (mColor != value)
			{
				mColor = value;
				mChanged = true;
			}
		}
	}

	public override float alpha
	{
		get { return mColor.a; }
		set
		{
			if (mColor.a != value)
			{
				mColor.a = value;
				mChanged = true;
			}
		}
	}

	public override float finalAlpha
	{
		get
		{
			UIPanel p = panel;
			return p != null ? mColor.a * p.finalAlpha : mColor.a;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set
		{
			if (mDepth != value)
			{
				mDepth = value;
				mChanged = true;
			}
		}
	}

	/// <summary>Width in pixels; never below 2.</summary>
	public int width
	{
		get { return mWidth; }
		set
		{
			value = Mathf.Max(value, 2);
			if (mWidth != value)
			{
				mWidth = value;
				mChanged = true;
			}
		}
	}

	/// <summary>Height in pixels; never below 2.</summary>
	public int height
	{
		get { return mHeight; }
		set
		{
			value = Mathf.Max(value, 2);
			if (mHeight != value)
			{
				mHeight = value;
				mChanged = true;
			}
		}
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot != value)
			{
				mPivot = value;
				mChanged = true;
			}
		}
	}

	/// <summary>Where the pivot sits within the widget's rectangle: (0,0) is bottom-left and (1,1) top-right.</summary>
	Vector2 pivotOffset { get { return NGUIMath.GetPivotOffset(mPivot); } }

	public Vector2 localSize { get { return new Vector2(mWidth, mHeight); } }

	/// <summary>The panel the widget belongs to: the nearest one above it.</summary>
	internal UIPanel panel { get { return UIPanel.Find(cachedTransform); } }

	[SerializeField] Material mMat;

	public virtual Material material
	{
		get { return mMat; }
		set
		{
			if (mMat != value)
			{
				mMat = value;
				mChanged = true;
			}
		}
	}

	/// <summary>The texture drawn: the material's. Only widgets that hold their own texture (UITexture) take one.</summary>
	public virtual Texture mainTexture
	{
		get
		{
			Material mat = material;
			return mat != null ? mat.mainTexture : null;
		}
		set { throw new System.NotSupportedException(GetType().Name + " takes its texture from its material"); }
	}

	/// <summary>The widget's sliced border in pixels: left, bottom, right, top.</summary>
	public virtual Vector4 border { get { return Vector4.zero; } }

	/// <summary>Adds the widget's geometry to the buffers; a plain widget has none.</summary>
	public virtual void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) { }

	/// <summary>The rectangle the widget covers in its own space: left, bottom, right, top.</summary>
	public virtual Vector4 drawingDimensions
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth;
			float y0 = -offset.y * mHeight;
			return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
		}
	}

	/// <summary>Corners in the widget's own space: bottom-left, top-left, top-right, bottom-right.</summary>
	Vector3[] localCorners
	{
		get
		{
			Vector4 d = drawingDimensions;
			return new Vector3[]
			{
				new Vector3(d.x, d.y),
				new Vector3(d.x, d.w),
				new Vector3(d.z, d.w),
				new Vector3(d.z, d.y),
			};
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] corners = localCorners;
			Transform t = cachedTransform;
			for (int i = 0; i < 4; ++i) corners[i] = t.TransformPoint(corners[i]);
			return corners;
		}
	}

	/// <summary>Asks for the widget to be filled again.</summary>
	public virtual void MarkAsChanged () { mChanged = true; }

	/// <summary>Snaps the position to whole pixels and the scale to unit size (keeping its sign).</summary>
	public virtual void MakePixelPerfect ()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		pos.z = Mathf.Round(pos.z);
		t.localPosition = pos;

		Vector3 scale = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(scale.x), Mathf.Sign(scale.y), 1f);
	}
}

// Stand-in for NGUI's UIPanel: groups the widgets under it; keeps alpha, depth, render-queue settings and the clipping
// region (clipRange, clipOffset). Nothing is drawn; Refresh reports through the game's onChange.
using UnityEngine;

public class UIPanel : UIRect
{
	public enum RenderQueue
	{
		Automatic,
		StartAt,
		Explicit,
	}

	public delegate void OnChange ();

	/// <summary>Called when the panel has been refreshed (the game's addition).</summary>
	public OnChange onChange;

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;

	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	/// <summary>Centre and size of the clipping region, before the offset; a zero size means no clipping.</summary>
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 0f, 0f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public override float finalAlpha
	{
		get
		{
			Transform t = cachedTransform.parent;
			UIPanel p = t != null ? Find(t) : null;
			return p != null ? mAlpha * p.finalAlpha : mAlpha;
		}
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	/// <summary>True when the panel clips its content to the clipping region.</summary>
	internal bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	/// <summary>The clipping region as shown: centre (x, y) with the offset applied, and size (z, w).</summary>
	public Vector4 clipRange
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
		set { mClipRange = new Vector4(value.x - mClipOffset.x, value.y - mClipOffset.y, value.z, value.w); }
	}

	/// <summary>How far the clipping region has been moved from its centre (a scroll view moves it).</summary>
	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	/// <summary>Size of the visible area: the clipping region's, else the screen's in UI units.</summary>
	public Vector2 GetViewSize ()
	{
		if (hasClipping) return new Vector2(mClipRange.z, mClipRange.w);
		Vector2 size = new Vector2(Screen.width, Screen.height);
		UIRoot rt = root;
		if (rt != null) size *= rt.GetPixelSizeAdjustment(Screen.height);
		return size;
	}

	/// <summary>The visible area in the panel's space: centre (x, y) and size (z, w). Without clipping it is the
	/// view size around the panel's origin, moved by the clip offset.</summary>
	internal Vector4 finalClipRegion
	{
		get
		{
			Vector2 size = GetViewSize();
			Vector4 cr = clipRange;
			return new Vector4(cr.x, cr.y, size.x, size.y);
		}
	}

	/// <summary>The panel's corners in world space: those of the visible area.</summary>
	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 cr = finalClipRegion;
			float x0 = cr.x - cr.z * 0.5f;
			float y0 = cr.y - cr.w * 0.5f;
			float x1 = x0 + cr.z;
			float y1 = y0 + cr.w;
			Transform t = cachedTransform;
			return new Vector3[]
			{
				t.TransformPoint(x0, y0, 0f),
				t.TransformPoint(x0, y1, 0f),
				t.TransformPoint(x1, y1, 0f),
				t.TransformPoint(x1, y0, 0f),
			};
		}
	}

	/// <summary>Whether the widget can be seen: enabled, on an active object, not fully transparent, and (when the
	/// panel clips) overlapping the visible area.</summary>
	public bool IsVisible (UIWidget w)
	{
		if (w == null || !w.enabled || !w.gameObject.activeInHierarchy || w.finalAlpha < 0.001f) return false;
		if (!hasClipping) return true;

		Vector4 cr = finalClipRegion;
		Vector3[] corners = w.worldCorners;
		Transform t = cachedTransform;
		Vector3 min = new Vector3(float.MaxValue, float.MaxValue);
		Vector3 max = new Vector3(float.MinValue, float.MinValue);
		for (int i = 0; i < 4; ++i)
		{
			Vector3 v = t.InverseTransformPoint(corners[i]);
			min = Vector3.Min(min, v);
			max = Vector3.Max(max, v);
		}
		return max.x >= cr.x - cr.z * 0.5f && min.x <= cr.x + cr.z * 0.5f &&
			max.y >= cr.y - cr.w * 0.5f && min.y <= cr.y + cr.w * 0.5f;
	}

	/// <summary>Marks the panel's widgets as changed and reports through onChange.</summary>
	public void Refresh ()
	{
		UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
		for (int i = 0; i < widgets.Length; ++i)
			if (widgets[i].panel == this) widgets[i].MarkAsChanged();
		if (onChange != null) onChange();
	}

	/// <summary>The panel the transform belongs to: the nearest one at or above it.</summary>
	static public UIPanel Find (Transform trans) { return Find(trans, false); }

	/// <summary>As Find; when there is none and createIfMissing is set, a panel is added to the transform's object.</summary>
	static public UIPanel Find (Transform trans, bool createIfMissing)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		if (createIfMissing && trans != null) return trans.gameObject.AddComponent<UIPanel>();
		return null;
	}
}

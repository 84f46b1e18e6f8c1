// Stand-in for NGUI's UIScrollView: content under a clipped panel that scrolls by moving the panel and its clip offset
// the opposite ways. Positions are computed from the content's widget bounds; dragging is not rebuilt.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public enum Movement
	{
		Horizontal,
		Vertical,
		Unrestricted,
	}

	public Movement movement = Movement.Horizontal;
	public UIProgressBar verticalScrollBar;
	/// <summary>Called when a drag of the content has ended.</summary>
	public System.Action onDragFinished;

	UIPanel mPanel;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted; } }

	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted; } }

	/// <summary>Bounds of the content in the scroll view's space.</summary>
	Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	/// <summary>True when the content is taller than the visible area.</summary>
	public bool shouldMoveVertically
	{
		get
		{
			if (panel == null) return false;
			return bounds.size.y > panel.finalClipRegion.w;
		}
	}

	/// <summary>Moves the content by relative within the visible area (the panel one way, its clip offset the other).</summary>
	void MoveRelative (Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
		UpdateScrollbars(false);
	}

	/// <summary>Scrolls to the content's start: its left edge and top edge at those of the visible area.</summary>
	public void ResetPosition () { SetDragAmount(0f, 0f); }

	/// <summary>Scrolls so that the content sits at the given fractions of its free travel: x from left (0) to right (1),
	/// y from top (0) to bottom (1). Only the axes the view moves along change.</summary>
	void SetDragAmount (float x, float y)
	{
		if (panel == null) return;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f;
		float hy = clip.w * 0.5f;
		x = Mathf.Clamp01(x);
		y = Mathf.Clamp01(y);

		Vector3 offset = Vector3.zero;
		if (canMoveHorizontally)
		{
			float left = Mathf.Lerp(b.min.x, b.max.x - clip.z, x);
			offset.x = (clip.x - hx) - left;
		}
		if (canMoveVertically)
		{
			float top = Mathf.Lerp(b.max.y, b.min.y + clip.w, y);
			offset.y = (clip.y + hy) - top;
		}
		if (offset.sqrMagnitude > 0f) MoveRelative(offset);
	}

	/// <summary>Scrolls the content back where the scroll bar says it should be, after the content changed.</summary>
	public void UpdatePosition ()
	{
		if (verticalScrollBar != null) SetDragAmount(dragAmount.x, verticalScrollBar.value);
		else RestrictWithinBounds(true);
	}

	/// <summary>Where the content is within its free travel (see SetDragAmount).</summary>
	Vector2 dragAmount
	{
		get
		{
			Bounds b = bounds;
			Vector4 clip = panel.finalClipRegion;
			float freeX = b.size.x - clip.z;
			float freeY = b.size.y - clip.w;
			float x = freeX > 0f ? ((clip.x - clip.z * 0.5f) - b.min.x) / freeX : 0f;
			float y = freeY > 0f ? (b.max.y - (clip.y + clip.w * 0.5f)) / freeY : 0f;
			return new Vector2(Mathf.Clamp01(x), Mathf.Clamp01(y));
		}
	}

	/// <summary>Moves the content back within the visible area (at once, or springing there); true when it had to move.</summary>
	public bool RestrictWithinBounds (bool instant)
	{
		if (panel == null) return false;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		Vector2 min = new Vector2(clip.x - clip.z * 0.5f, clip.y - clip.w * 0.5f);
		Vector2 max = new Vector2(clip.x + clip.z * 0.5f, clip.y + clip.w * 0.5f);
		Vector3 constraint = NGUIMath.ConstrainRect(new Vector2(b.min.x, b.min.y), new Vector2(b.max.x, b.max.y), min, max);
		if (!canMoveHorizontally) constraint.x = 0f;
		if (!canMoveVertically) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;

		if (instant) MoveRelative(constraint);
		else SpringPanel.Begin(gameObject, transform.localPosition + constraint, 13f);
		return true;
	}

	/// <summary>Sets the vertical scroll bar to where the content is.</summary>
	public void UpdateScrollbars (bool recalculateBounds)
	{
		if (verticalScrollBar != null && panel != null) verticalScrollBar.value = dragAmount.y;
	}
}

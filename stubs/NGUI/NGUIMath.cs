// Stand-in for NGUI's NGUIMath: pivot offsets, texture coordinates, widget bounds, rectangle constraints and springs.
using UnityEngine;

static public class NGUIMath
{
	/// <summary>Where a pivot sits within a rectangle: (0,0) is bottom-left and (1,1) top-right.</summary>
	static internal Vector2 GetPivotOffset (UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	/// <summary>A rectangle in texture pixels (y down from the top) as texture coordinates (0..1, y up from the bottom).</summary>
	static public Rect ConvertToTexCoords (Rect rect, int width, int height)
	{
		Rect final = rect;
		if (width != 0f && height != 0f)
		{
			final.xMin = rect.xMin / width;
			final.xMax = rect.xMax / width;
			final.yMin = 1f - rect.yMax / height;
			final.yMax = 1f - rect.yMin / height;
		}
		return final;
	}

	/// <summary>World-space bounds of the active widgets at and under the transform.</summary>
	static public Bounds CalculateAbsoluteWidgetBounds (Transform trans)
	{
		if (trans == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = trans.GetComponentsInChildren<UIWidget>(false);
		if (widgets.Length == 0) return new Bounds(trans.position, Vector3.zero);

		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!w.enabled) continue;
			Vector3[] corners = w.worldCorners;
			for (int j = 0; j < 4; ++j)
			{
				vMin = Vector3.Min(corners[j], vMin);
				vMax = Vector3.Max(corners[j], vMax);
			}
		}
		if (vMin.x > vMax.x) return new Bounds(trans.position, Vector3.zero);
		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}

	/// <summary>Bounds of the widgets at and under the transform, in the transform's own space; considerInactive
	/// also counts widgets on inactive objects.</summary>
	static public Bounds CalculateRelativeWidgetBounds (Transform trans, bool considerInactive) { return RelativeWidgetBounds(trans, trans, considerInactive); }

	/// <summary>Bounds of the active widgets at and under content, in relativeTo's space.</summary>
	static public Bounds CalculateRelativeWidgetBounds (Transform relativeTo, Transform content) { return RelativeWidgetBounds(relativeTo, content, false); }

	static Bounds RelativeWidgetBounds (Transform relativeTo, Transform content, bool considerInactive)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		UIWidget[] widgets = content.GetComponentsInChildren<UIWidget>(considerInactive);
		Vector3 vMin = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue);
		Vector3 vMax = new Vector3(float.MinValue, float.MinValue, float.MinValue);
		bool any = false;
		for (int i = 0; i < widgets.Length; ++i)
		{
			UIWidget w = widgets[i];
			if (!considerInactive && !w.enabled) continue;
			Vector3[] corners = w.worldCorners;
			for (int j = 0; j < 4; ++j)
			{
				Vector3 v = relativeTo.InverseTransformPoint(corners[j]);
				vMin = Vector3.Min(v, vMin);
				vMax = Vector3.Max(v, vMax);
			}
			any = true;
		}
		if (!any) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}

	/// <summary>The offset that moves the rectangle (minRect..maxRect) into the area (minArea..maxArea). A rectangle
	/// larger than the area on an axis is moved to cover it instead.</summary>
	static public Vector2 ConstrainRect (Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
	{
		return new Vector2(
			ConstrainAxis(minRect.x, maxRect.x, minArea.x, maxArea.x),
			ConstrainAxis(minRect.y, maxRect.y, minArea.y, maxArea.y));
	}

	static float ConstrainAxis (float min, float max, float areaMin, float areaMax)
	{
		if (max - min > areaMax - areaMin)
		{
			if (min > areaMin) return areaMin - min;
			if (max < areaMax) return areaMax - max;
		}
		else
		{
			if (min < areaMin) return areaMin - min;
			if (max > areaMax) return areaMax - max;
		}
		return 0f;
	}

	/// <summary>How far a spring of the given strength closes the gap to its target in deltaTime (0..1).</summary>
	static public float SpringLerp (float strength, float deltaTime)
	{
		if (deltaTime <= 0f) return 0f;
		return 1f - Mathf.Exp(-strength * deltaTime);
	}

	static public Vector3 SpringLerp (Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.LerpUnclamped(from, to, SpringLerp(strength, deltaTime));
	}

	static public Quaternion SpringLerp (Quaternion from, Quaternion to, float strength, float deltaTime)
	{
		return Quaternion.Slerp(from, to, SpringLerp(strength, deltaTime));
	}

	/// <summary>Slows the velocity down as a damped spring of the given strength does over deltaTime, and
	/// returns the distance covered meanwhile.</summary>
	static public Vector3 SpringDampen (ref Vector3 velocity, float strength, float deltaTime)
	{
		if (deltaTime <= 0f) return Vector3.zero;
		Vector3 offset;
		if (strength <= 0f)
		{
			offset = velocity * deltaTime;
		}
		else
		{
			float decay = Mathf.Exp(-strength * deltaTime);
			offset = velocity * ((1f - decay) / strength);
			velocity *= decay;
		}
		return offset;
	}
}

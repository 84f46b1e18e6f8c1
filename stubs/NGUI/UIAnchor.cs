// Stand-in for NGUI's UIAnchor: keeps its object at a side or corner of a container (a widget or panel, or the screen
// through the UI camera when there is no container), moved by pixelOffset.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	/// <summary>The object anchored to; the screen when none.</summary>
	public GameObject container;
	public Side side = Side.Center;
	public Vector2 pixelOffset = Vector2.zero;
	/// <summary>Whether the anchor places its object once and then disables itself.</summary>
	public bool runOnlyOnce = true;

	void Update ()
	{
		Vector3[] corners = ContainerCorners();
		if (corners == null) return;

		float fx = (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft) ? 0f :
			(side == Side.BottomRight || side == Side.Right || side == Side.TopRight) ? 1f : 0.5f;
		float fy = (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight) ? 0f :
			(side == Side.TopLeft || side == Side.Top || side == Side.TopRight) ? 1f : 0.5f;
		Vector3 world = new Vector3(
			Mathf.Lerp(corners[0].x, corners[2].x, fx),
			Mathf.Lerp(corners[0].y, corners[2].y, fy),
			Mathf.Lerp(corners[0].z, corners[2].z, 0.5f));

		Transform trans = transform;
		Vector3 local = trans.parent != null ? trans.parent.InverseTransformPoint(world) : world;
		local.x = Mathf.Round(local.x + pixelOffset.x);
		local.y = Mathf.Round(local.y + pixelOffset.y);
		local.z = trans.localPosition.z;
		trans.localPosition = local;

		if (runOnlyOnce) enabled = false;
	}

	/// <summary>World corners of what the object is anchored to (bottom-left, top-left, top-right, bottom-right), or null.</summary>
	Vector3[] ContainerCorners ()
	{
		if (container != null)
		{
			UIRect rect = container.GetComponent<UIRect>();
			if (rect != null) return rect.worldCorners;
			Vector3 p = container.transform.position;
			return new Vector3[] { p, p, p, p };
		}
		Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
		if (cam == null) return null;
		return new Vector3[]
		{
			cam.ViewportToWorldPoint(new Vector3(0f, 0f, 0f)),
			cam.ViewportToWorldPoint(new Vector3(0f, 1f, 0f)),
			cam.ViewportToWorldPoint(new Vector3(1f, 1f, 0f)),
			cam.ViewportToWorldPoint(new Vector3(1f, 0f, 0f)),
		};
	}
}

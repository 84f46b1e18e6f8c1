using UnityEngine;

/// <summary>
/// Sizes the UIBalloon on its object to fit what its children show, plus offset (x wider, y
/// taller).
/// </summary>
[RequireComponent(typeof(UIBalloon))]
public class BalloonResizer : MonoBehaviour
{
	public Vector2 offset;

	public void AdjustBallon ()
	{
		UIBalloon balloon = GetComponent<UIBalloon>();
		if (balloon == null) return;

		bool any = false;
		Bounds bounds = new Bounds();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeInHierarchy) continue;
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, child);
			if (b.size == Vector3.zero) continue;
			if (any) bounds.Encapsulate(b);
			else bounds = b;
			any = true;
		}
		if (!any) return;

		balloon.width = Mathf.RoundToInt(bounds.size.x + offset.x);
		balloon.height = Mathf.RoundToInt(bounds.size.y + offset.y);
	}
}

// Stand-in for NGUI's UICenterOnChild: springs the scroll view so that a child of its object sits at the centre of
// the visible area; on enable (and when a drag ends) it centres the child nearest the centre.
using UnityEngine;

public class UICenterOnChild : MonoBehaviour
{
	const float springStrength = 8f;
	/// <summary>Called when the spring has brought the child to the centre.</summary>
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;
	UIScrollView mScrollView;

	/// <summary>The child centred last.</summary>
	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable () { Recenter(); }

	void OnDragFinished () { if (enabled) Recenter(); }

	UIScrollView scrollView
	{
		get
		{
			if (mScrollView == null)
			{
				mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
				if (mScrollView != null) mScrollView.onDragFinished += OnDragFinished;
			}
			return mScrollView;
		}
	}

	/// <summary>Centres the active child nearest the centre of the visible area.</summary>
	void Recenter ()
	{
		if (scrollView == null || scrollView.panel == null) return;
		Vector3 center = PanelCenter();
		Transform closest = null;
		float min = float.MaxValue;
		Transform trans = transform;
		for (int i = 0; i < trans.childCount; ++i)
		{
			Transform t = trans.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float d = (t.position - center).sqrMagnitude;
			if (d < min)
			{
				min = d;
				closest = t;
			}
		}
		if (closest != null) CenterOn(closest);
	}

	Vector3 PanelCenter ()
	{
		Vector3[] corners = scrollView.panel.worldCorners;
		return (corners[0] + corners[2]) * 0.5f;
	}

	/// <summary>Springs the scroll view so that target sits at the centre of the visible area.</summary>
	public void CenterOn (Transform target)
	{
		if (target == null || scrollView == null || scrollView.panel == null) return;
		mCenteredObject = target.gameObject;

		Transform panelTrans = scrollView.panel.cachedTransform;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(PanelCenter());
		if (!scrollView.canMoveHorizontally) offset.x = 0f;
		if (!scrollView.canMoveVertically) offset.y = 0f;
		offset.z = 0f;

		SpringPanel.Begin(scrollView.panel.cachedGameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
	}
}

// Stand-in for NGUI's UIRect: the common base of widgets and panels (cached transform, parent rect, root, alpha, corners).
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	Transform mTrans;

	public GameObject cachedGameObject { get { return gameObject; } }

	public Transform cachedTransform
	{
		get
		{
			if (mTrans == null) mTrans = transform;
			return mTrans;
		}
	}

	/// <summary>The nearest rect (widget or panel) above this one in the hierarchy.</summary>
	public UIRect parent
	{
		get
		{
			Transform t = cachedTransform.parent;
			return t != null ? NGUITools.FindInParents<UIRect>(t.gameObject) : null;
		}
	}

	/// <summary>The UIRoot this rect is under, if any.</summary>
	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }

	public abstract float alpha { get; set; }

	/// <summary>Alpha with the alphas of the panels above multiplied in.</summary>
	public abstract float finalAlpha { get; }

	/// <summary>World-space corners: bottom-left, top-left, top-right, bottom-right.</summary>
	public abstract Vector3[] worldCorners { get; }
}

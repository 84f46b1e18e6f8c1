// Stand-in for NGUI's UIButton: a clickable widget whose tweenTarget shows its state; isEnabled lives in its collider.
using UnityEngine;

public class UIButton : MonoBehaviour
{
	/// <summary>The object tinted to show the button's state; the button's own object unless set.</summary>
	public GameObject tweenTarget;

	void Awake ()
	{
		if (tweenTarget == null) tweenTarget = gameObject;
	}

	/// <summary>Whether the button takes clicks: its collider's enabled state (the component's without a collider).</summary>
	public bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = collider;
			return col == null || col.enabled;
		}
		set
		{
			Collider col = collider;
			if (col != null) col.enabled = value;
			else enabled = value;
		}
	}
}

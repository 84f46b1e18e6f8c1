using UnityEngine;

/// <summary>
/// A tab button. Clicking a tab checks it, and checking a tab unchecks the other tabs under the same
/// parent. While startEvent is set, a tab checked from code also runs the tab's own click handling
/// (the OnClick of the components on its object), as if it had been clicked.
/// </summary>
[AddComponentMenu("NGUI/Interaction/Tab")]
public class UITab : MonoBehaviour
{
	/// <summary>
	/// The tab checked last.
	/// </summary>
	public static UITab current;

	public bool startEvent = true;

	bool mChecked;

	public bool isChecked
	{
		get { return mChecked; }
		set { Set(value, startEvent); }
	}

	void OnClick ()
	{
		// The click handling runs already, so it is not sent again.
		Set(true, false);
	}

	void Set (bool state, bool sendClick)
	{
		if (mChecked == state) return;
		mChecked = state;
		if (!state) return;

		current = this;
		Transform parent = transform.parent;
		if (parent != null)
		{
			UITab[] tabs = parent.GetComponentsInChildren<UITab>(true);
			for (int i = 0; i < tabs.Length; ++i)
				if (tabs[i] != this && tabs[i].transform.parent == parent) tabs[i].mChecked = false;
		}
		if (sendClick) gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
	}
}

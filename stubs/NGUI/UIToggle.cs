// Stand-in for NGUI's UIToggle (the checkbox; formerly UICheckbox): keeps its value, which a click flips, shows it through
// activeSprite's alpha and runs onChange with UIToggle.current set to it. Toggles sharing a non-zero group keep one checked;
// unless optionCanBeNone is set, the last checked toggle of a group can't be unchecked.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : MonoBehaviour
{
	/// <summary>The enabled toggles.</summary>
	static List<UIToggle> list = new List<UIToggle>();

	/// <summary>The toggle whose onChange delegates are running.</summary>
	static public UIToggle current;

	/// <summary>Toggles with the same non-zero group are exclusive.</summary>
	public int group = 0;
	/// <summary>The sprite shown while checked.</summary>
	public UIWidget activeSprite;
	/// <summary>The value the toggle starts with.</summary>
	public bool startsActive = false;
	/// <summary>Whether the last checked toggle of a group may be unchecked.</summary>
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	/// <summary>Checked or not. Set before the toggle has started, it is the value the toggle starts with.</summary>
	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (value || group == 0 || optionCanBeNone || OtherCheckedInGroup()) Set(value);
		}
	}

	void OnEnable () { list.Add(this); }

	void OnDisable () { list.Remove(this); }

	void OnClick () { if (enabled) value = !value; }

	void Start ()
	{
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	bool OtherCheckedInGroup ()
	{
		for (int i = 0; i < list.Count; ++i)
		{
			UIToggle t = list[i];
			if (t != this && t.group == group && t.value) return true;
		}
		return false;
	}

	void Set (bool state)
	{
		if (!mStarted)
		{
			startsActive = state;
			return;
		}
		if (mIsActive == state) return;

		// Checking one toggle of a group unchecks the others.
		if (state && group != 0)
		{
			for (int i = 0; i < list.Count; ++i)
			{
				UIToggle t = list[i];
				if (t != this && t.group == group) t.Set(false);
			}
		}

		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}
}

// Stand-in for NGUI's UIInput: an input field that keeps its value, shows it (or defaultText when empty) on its label,
// runs onChange when the value changes and keeps which input is selected. Typing is not rebuilt.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>Checks a typed character: returns it (or a replacement) to accept it, 0 to reject it.</summary>
	public delegate char OnValidate (string text, int charIndex, char addedChar);

	/// <summary>The input whose onChange delegates are running.</summary>
	static public UIInput current;

	/// <summary>The selected input (the one that takes typing), or null.</summary>
	static UIInput selection;

	public UILabel label;
	public OnValidate onValidate;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	string mDefaultText;

	/// <summary>The text shown while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set
		{
			mDefaultText = value;
			UpdateLabel();
		}
	}

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();

			UIInput before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value) selection = this;
			else if (selection == this) selection = null;
		}
	}

	void Start ()
	{
		// Until told otherwise, the label's text at start is what an empty input shows.
		if (mDefaultText == null && label != null && string.IsNullOrEmpty(mValue)) mDefaultText = label.text;
		UpdateLabel();
	}

	void OnDisable () { if (selection == this) selection = null; }

	void UpdateLabel ()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}

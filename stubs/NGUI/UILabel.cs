// Stand-in for NGUI's UILabel: a widget showing text; keeps the text, font settings and right-to-left mode
// (the game's addition). Nothing is laid out or drawn: the text read back is the text set.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Font mTrueTypeFont;
	[SerializeField] UIFont mFont;
	[SerializeField] NGUIText.RTLMode mRtlMode = NGUIText.RTLMode.Auto;

	public string text
	{
		get { return mText; }
		set
		{
			if (value == null) value = "";
			if (mText != value)
			{
				mText = value;
				mChanged = true;
			}
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set
		{
			value = Mathf.Clamp(value, 0, 256);
			if (mFontSize != value)
			{
				mFontSize = value;
				mChanged = true;
			}
		}
	}

	/// <summary>The dynamic font, when the label uses one.</summary>
	public Font trueTypeFont
	{
		get { return mTrueTypeFont; }
		set
		{
			if (mTrueTypeFont != value)
			{
				mTrueTypeFont = value;
				mChanged = true;
			}
		}
	}

	/// <summary>The bitmap font, when the label uses one.</summary>
	public UIFont bitmapFont
	{
		get { return mFont; }
		set
		{
			if (mFont != value)
			{
				mFont = value;
				mChanged = true;
			}
		}
	}

	/// <summary>How the text is shaped for right-to-left languages.</summary>
	public NGUIText.RTLMode rtlMode
	{
		get { return mRtlMode; }
		set
		{
			if (mRtlMode != value)
			{
				mRtlMode = value;
				mChanged = true;
			}
		}
	}
}

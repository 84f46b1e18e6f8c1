// Stand-in for NGUI's BMFont, BMGlyph and BMSymbol: a bitmap font's glyphs by character code, and a symbol's sequence and advance.
using System.Collections.Generic;

[System.Serializable]
public class BMFont
{
	[UnityEngine.SerializeField] List<BMGlyph> mSaved = new List<BMGlyph>();

	/// <summary>The glyph of that character code, or null when the font has none.</summary>
	public BMGlyph GetGlyph (int index)
	{
		for (int i = 0; i < mSaved.Count; ++i)
			if (mSaved[i] != null && mSaved[i].index == index) return mSaved[i];
		return null;
	}
}

[System.Serializable]
public class BMGlyph
{
	/// <summary>The character code.</summary>
	public int index;
	/// <summary>How far the pen moves after the glyph, in pixels.</summary>
	public int advance;
}

[System.Serializable]
public class BMSymbol
{
	/// <summary>The characters the symbol replaces.</summary>
	public string sequence = "";
	/// <summary>How far the pen moves after the symbol, in pixels.</summary>
	public int advance = 0;

	public int length { get { return sequence != null ? sequence.Length : 0; } }
}

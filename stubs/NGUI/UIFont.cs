// Stand-in for NGUI's UIFont: a bitmap font (its glyph data in bmFont) and its symbols (character sequences drawn as one sprite).
using System.Collections.Generic;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	[SerializeField] BMFont mFont = new BMFont();
	[SerializeField] List<BMSymbol> mSymbols = new List<BMSymbol>();

	public BMFont bmFont
	{
		get { return mFont; }
		set { mFont = value; }
	}

	/// <summary>The longest symbol whose sequence starts at offset within text[..textLength], or null.</summary>
	public BMSymbol MatchSymbol (string text, int offset, int textLength)
	{
		BMSymbol best = null;
		for (int i = 0; i < mSymbols.Count; ++i)
		{
			BMSymbol sym = mSymbols[i];
			int len = sym.length;
			if (len == 0 || offset + len > textLength) continue;
			if (string.CompareOrdinal(text, offset, sym.sequence, 0, len) != 0) continue;
			if (best == null || len > best.length) best = sym;
		}
		return best;
	}
}

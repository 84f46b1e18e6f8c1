// Stand-in for NGUI's NGUIText: the text-layout settings a label hands over before measuring text, colour-tag
// parsing and glyph measuring, and the game's right-to-left modes.
using System.Text;
using UnityEngine;

static public class NGUIText
{
	/// <summary>The game's right-to-left modes: OFF leaves text as it is, ON always shapes it right-to-left,
	/// Auto shapes it when the language is right-to-left and the text holds such characters.</summary>
	public enum RTLMode
	{
		OFF,
		ON,
		Auto,
	}

	/// <summary>The bitmap font text is measured with; none means no glyph can be measured.</summary>
	static public UIFont bitmapFont;
	static public float fontScale = 1f;
	static public float finalSpacingX = 0f;
	static public float finalLineHeight = 0f;
	static public int rectWidth = 1000000;
	static public int rectHeight = 1000000;
	static public int maxLines = 0;
	/// <summary>Whether colour tags ([RRGGBB], [-]) in the text are read as tags.</summary>
	static public bool encoding = false;
	/// <summary>Whether the font's symbols replace their character sequences.</summary>
	static public bool useSymbols = false;

	/// <summary>Readies the font for the characters of text. A bitmap font holds all its glyphs already, and
	/// no dynamic font is rasterised here, so there is nothing to load.</summary>
	static public void Prepare (string text) { }

	/// <summary>The symbol starting at offset, or null.</summary>
	static public BMSymbol GetSymbol (string text, int offset, int textLength)
	{
		return bitmapFont != null ? bitmapFont.MatchSymbol(text, offset, textLength) : null;
	}

	/// <summary>Width of the character in label units, 0 when the font can't print it.</summary>
	static public float GetGlyphWidth (int ch, int prev)
	{
		if (bitmapFont == null) return 0f;
		BMGlyph glyph = bitmapFont.bmFont.GetGlyph(ch);
		return glyph != null ? glyph.advance * fontScale : 0f;
	}

	/// <summary>Ends the line: a trailing space is replaced by the line break.</summary>
	static public void EndLine (ref StringBuilder s)
	{
		int i = s.Length - 1;
		if (i >= 0 && s[i] == ' ') s[i] = '\n';
		else s.Append('\n');
	}

	/// <summary>The colour written as six hex digits at offset (RRGGBB).</summary>
	static public Color ParseColor (string text, int offset)
	{
		int r = (HexValue(text[offset]) << 4) | HexValue(text[offset + 1]);
		int g = (HexValue(text[offset + 2]) << 4) | HexValue(text[offset + 3]);
		int b = (HexValue(text[offset + 4]) << 4) | HexValue(text[offset + 5]);
		return new Color(r / 255f, g / 255f, b / 255f);
	}

	/// <summary>The colour as six upper-case hex digits (RRGGBB).</summary>
	static public string EncodeColor (Color c)
	{
		Color32 c32 = c;
		return c32.r.ToString("X2") + c32.g.ToString("X2") + c32.b.ToString("X2");
	}

	static int HexValue (char ch)
	{
		if (ch >= '0' && ch <= '9') return ch - '0';
		if (ch >= 'a' && ch <= 'f') return ch - 'a' + 10;
		if (ch >= 'A' && ch <= 'F') return ch - 'A' + 10;
		return 0xF;
	}
}

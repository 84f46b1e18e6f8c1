/*
 * String helpers that reverse text and remove fixed separators.
 */
using System;

internal static class StringExtensions
{
	public static string Reverse(this string text)
	{
		char[] array = text.ToCharArray();
		Array.Reverse(array);
		return new string(array);
	}

	/// <summary>
	/// Reverses each dot-separated segment but keeps the segments in order: "ab.cd" becomes
	/// "dc.ba", splits and flips to ["ba","dc"], and joins to "ba.dc".
	/// </summary>
	public static string ReverseWords(this string text)
	{
		string reversed = text.Reverse();
		string[] array = reversed.Split(new string[1] { ".".Reverse() }, StringSplitOptions.None);
		Array.Reverse(array);
		return string.Join(".".Reverse(), array);
	}

	public static string StripMarks(this string text)
	{
		// Reversing one-character strings leaves them unchanged, so only the "%21" Replace matches
		// a reversed sequence.
		text = text.Replace("/".Reverse(), string.Empty);
		text = text.Replace("\\".Reverse(), string.Empty);
		text = text.Replace("%21".Reverse(), string.Empty);
		text = text.Replace(".".Reverse(), string.Empty);
		return text;
	}
}

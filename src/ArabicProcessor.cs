using System.Text.RegularExpressions;
using System.Collections.Generic;
using System;
using UnityEngine;

public partial class ArabicProcessor
{
	static Regex regWord = new Regex(@"(?<ARABIC>[\u0621-\u064A0-9]+(\))?)|(?<OTHER>.*?)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
	static Regex regCloseBracket = new Regex(@"(\()", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
	/// <summary>
	/// Process tests the '(' pattern before this one, so a piece that holds both '(' and ')' takes
	/// the '(' branch.
	/// </summary>
	static Regex regOpenBrackets = new Regex(@"(\))", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
	static Regex regArabic = new Regex(@".*[\u0621-\u064A]+.*", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
	/// <summary>
	/// When true, ProcessKalima puts the stripped diacritics back after shaping; EnableShaping and
	/// DisableShaping set it.
	/// </summary>
	static bool useDiacritics;
	/// <summary>
	/// When true, ProcessKalima turns ASCII digits 0-9 into Arabic-Indic digits; the digit
	/// conversion methods set it.
	/// </summary>
	static bool useArabPunctuation;


	static ArabicProcessor()
	{
		Initialize();
	}

	/// <summary>
	/// Puts the processor back to its defaults: diacritics are restored and digits stay Western.
	/// </summary>
	public static void Initialize()
	{
		useDiacritics = true;
		useArabPunctuation = false;
	}

	/// <summary>
	/// Null input throws at the first Contains. Each line goes through Process on its own and is
	/// rejoined with Environment.NewLine, so reordering never crosses a line break, and empty lines
	/// stay empty.
	/// </summary>
	public static string ProcessText(string input)
	{
		string result = string.Empty;
		// Turns the two-character sequence of a backslash followed by 'n' into a real line break
		// before splitting.
		if (input.Contains(@"\n"))
		{
			input = input.Replace(@"\n", Environment.NewLine);
		}
		if (!input.Contains(Environment.NewLine))
		{
			result = Process(input);
		}
		else
		{
			string[] split = new string[] {Environment.NewLine};
			string[] lines = input.Split(split, StringSplitOptions.None);
			for (int i = 0; i < lines.Length; i++)
			{
				result += (i <= 0 ? string.Empty : Environment.NewLine) + Process(lines[i]);
			}
		}

		return result;
	}

	/// <summary>
	/// Each piece is placed in front of result, so the last piece ends up first and the line's
	/// piece order is reversed; ProcessKalima handles the order inside Arabic pieces.
	/// </summary>
	static string Process(string input)
	{
		if (string.IsNullOrEmpty(input))
			return string.Empty;
		string[] words = regWord.Split(input);
		string result = string.Empty;
		Stack<string> lowOrderBrackets = new Stack<string>();

		for (int i = 0, count_ = words.Length; i < count_; ++i)
		{
			//Revert brackets
			if (regCloseBracket.IsMatch(words[i]))
			{
				// A '(' piece is written as ')' because the surrounding order is reversed, and the
				// piece is saved so that the next ')' piece emits it in its place; a ')' with an
				// empty stack is dropped.
				result = ")" + result;
				lowOrderBrackets.Push(words[i]);
			}
			else if (regOpenBrackets.IsMatch(words[i]))
			{
				if (lowOrderBrackets.Count > 0)
					result = lowOrderBrackets.Pop() + result;
			}
			else if (regArabic.IsMatch(words[i]))
			{
				// Pieces with an Arabic letter are shaped by ProcessKalima; the other pieces are
				// prepended unchanged.
				result = ProcessKalima(words[i]) + result;
			}
			else
			{
				result = words[i] + result;
			}
		}
		while (lowOrderBrackets.Count > 0)
		{
			result = lowOrderBrackets.Pop() + result;
		}
		return result;
	}

	/// <summary>
	/// Shapes and reorders one piece. arrayWithDiacritics holds the shaper's forms and is read for
	/// the neighbour checks. arrayWithoutDiacritics receives each chosen positional form, keeps the
	/// input character where no form applies, and is finally reversed into the result string.
	/// </summary>
	static string ProcessKalima(string ArabicOnly)
	{
		List<CharPosition> aInfo;

		string input = tashKeelCheck(ArabicOnly, out aInfo);

		char[] arrayWithDiacritics = input.ToCharArray();
		char[] arrayWithoutDiacritics = input.ToCharArray();

		for (int i = 0; i < arrayWithDiacritics.Length; i++)
		{
			bool bIsCompleteLa = false;
			arrayWithDiacritics[i] = (char)ArabicShaper.GetInstance().GetPresentationForm(arrayWithDiacritics[i]);
			if (arrayWithDiacritics[i] == '\uFEDD' && i < arrayWithDiacritics.Length - 1)
			{
				arrayWithDiacritics[i + 1] = (char)ArabicShaper.GetInstance().GetPresentationForm(arrayWithDiacritics[i + 1]);
				if (arrayWithDiacritics[i + 1] == '\uFE87')
				{
					arrayWithDiacritics[i] = 'ﻷ';
					// Char.MaxValue keeps the slot in place, so diacritic positions from aInfo
					// still line up; addToList drops it during the reversal.
					arrayWithoutDiacritics[i + 1] = Char.MaxValue;
					bIsCompleteLa = true;
				}
				else if (arrayWithDiacritics[i + 1] == '\uFE8D')
				{
					arrayWithDiacritics[i] = 'ﻹ';
					arrayWithoutDiacritics[i + 1] = Char.MaxValue;
					bIsCompleteLa = true;
				}
				else if (arrayWithDiacritics[i + 1] == '\uFE83')
				{
					arrayWithDiacritics[i] = 'ﻵ';
					arrayWithoutDiacritics[i + 1] = Char.MaxValue;
					bIsCompleteLa = true;
				}
				else if (arrayWithDiacritics[i + 1] == '\uFE81')
				{
					arrayWithDiacritics[i] = 'ﻳ';
					arrayWithoutDiacritics[i + 1] = Char.MaxValue;
					bIsCompleteLa = true;
				}

			}
			// A character gets a positional form only if isNoneHarfen returns false for it and it
			// is not 'A'. Middle is tried before end and end before start; a character that
			// matches none keeps its input value.
			if (((!isNoneHarfen(arrayWithDiacritics[i]))) && (arrayWithDiacritics[i] != 'A'))
			{
				if (isMiddleHarfen(arrayWithDiacritics, i))
				{
					arrayWithoutDiacritics[i] = ReturnCorrectLetter(arrayWithDiacritics[i], ShapeForm.FORM_MIDDLE);
				}
				else if (isEndHarfen(arrayWithDiacritics, i))
				{
					arrayWithoutDiacritics[i] = ReturnCorrectLetter(arrayWithDiacritics[i], ShapeForm.FORM_END);
				}
				else if (isStartHarfen(arrayWithDiacritics, i))
				{
					arrayWithoutDiacritics[i] = ReturnCorrectLetter(arrayWithDiacritics[i], ShapeForm.FORM_START);
				}
			}
			if (bIsCompleteLa)
				i++;
			// Digits count as non-shapeable in isNoneHarfen, so this swap is the only change made
			// to them.
			if (useArabPunctuation)
			{
				if (arrayWithDiacritics[i] == '0')
					arrayWithoutDiacritics[i] = '٠';
				else if (arrayWithDiacritics[i] == '1')
					arrayWithoutDiacritics[i] = '١';
				else if (arrayWithDiacritics[i] == '2')
					arrayWithoutDiacritics[i] = '٢';
				else if (arrayWithDiacritics[i] == '3')
					arrayWithoutDiacritics[i] = '٣';
				else if (arrayWithDiacritics[i] == '4')
					arrayWithoutDiacritics[i] = '٤';
				else if (arrayWithDiacritics[i] == '5')
					arrayWithoutDiacritics[i] = '٥';
				else if (arrayWithDiacritics[i] == '6')
					arrayWithoutDiacritics[i] = '٦';
				else if (arrayWithDiacritics[i] == '7')
					arrayWithoutDiacritics[i] = '٧';
				else if (arrayWithDiacritics[i] == '8')
					arrayWithoutDiacritics[i] = '٨';
				else if (arrayWithDiacritics[i] == '9')
					arrayWithoutDiacritics[i] = '٩';
			}
		}
		if (useDiacritics)
			arrayWithoutDiacritics = ReturnWithDiacritics(arrayWithoutDiacritics, aInfo);

		List<char> reverseOrderList = new List<char>();

		List<char> reversePunctuationOrderList = new List<char>();

		// Walks from the last character to the first, so the output is reversed. Runs of isNumber
		// characters are held in reversePunctuationOrderList and flushed in reverse when another
		// character arrives, which keeps them in reading order. For example, letters X, Y followed
		// by '1', '2' come out as '1', '2', Y, X.
		for (int i = arrayWithoutDiacritics.Length - 1; i >= 0; i--)
		{
			if (!Char.IsPunctuation(arrayWithoutDiacritics[i]) || i <= 0 || i >= arrayWithoutDiacritics.Length - 1 || (!Char.IsPunctuation(arrayWithoutDiacritics[i - 1]) && !Char.IsPunctuation(arrayWithoutDiacritics[i + 1])))
			{
				// A space with a number-like character before it and a letter or digit after it is
				// buffered too, so a run such as "12 ab" stays together and in order.
				if ((Char.IsWhiteSpace(arrayWithoutDiacritics[i])) && i > 0 && (i < arrayWithoutDiacritics.Length - 1) && isNumber(arrayWithoutDiacritics[i - 1])
					 &&
					(Char.IsLower(arrayWithoutDiacritics[i + 1]) || Char.IsUpper(arrayWithoutDiacritics[i + 1]) || Char.IsNumber(arrayWithoutDiacritics[i + 1])))
				{
					reversePunctuationOrderList.Add(arrayWithoutDiacritics[i]);
				}
				else if (isNumber(arrayWithoutDiacritics[i]) == false || Char.IsPunctuation(arrayWithoutDiacritics[i]))
				{
					if (!((arrayWithoutDiacritics[i] >= '\uD800' && arrayWithoutDiacritics[i] <= '\uDBFF') ||
						 (arrayWithoutDiacritics[i] >= '\uDC00' && arrayWithoutDiacritics[i] <= '\uDFFF')))
					{
						if (reversePunctuationOrderList.Count > 0)
						{
							for (int j = 0; j < reversePunctuationOrderList.Count; j++)
								reverseOrderList.Add(reversePunctuationOrderList[reversePunctuationOrderList.Count - 1 - j]);
							reversePunctuationOrderList.Clear();
						}
						addToList(reverseOrderList, arrayWithoutDiacritics[i]);
					}
					else
					{
						reversePunctuationOrderList.Add(arrayWithoutDiacritics[i]);
					}

				}
				else
				{
					addToList(reversePunctuationOrderList, arrayWithoutDiacritics[i]);
				}
			}
			else
			{
				addToList(reverseOrderList, arrayWithoutDiacritics[i]);
			}

		}

		if (reversePunctuationOrderList.Count > 0)
		{
			for (int j = 0; j < reversePunctuationOrderList.Count; j++)
				reverseOrderList.Add(reversePunctuationOrderList[reversePunctuationOrderList.Count - 1 - j]);
			reversePunctuationOrderList.Clear();
		}

		arrayWithoutDiacritics = new char[reverseOrderList.Count];

		for (int i = 0; i < arrayWithoutDiacritics.Length; i++)
		{
			arrayWithoutDiacritics[i] = reverseOrderList[i];
		}

		ArabicOnly = new string(arrayWithoutDiacritics);

		return ArabicOnly;
	}

	/// <summary>
	/// Adds c with ( ) and &lt; &gt; swapped for their partners, because the text is being
	/// reversed, and leaves out the Char.MaxValue marker.
	/// </summary>
	static void addToList(List<char> s, char c)
	{
		if (c == '(')
		{
			s.Add(')');
		}
		else if (c == ')')
		{
			s.Add('(');
		}
		else if (c == '<')
		{
			s.Add('>');
		}
		else if (c == '>')
		{
			s.Add('<');
		}
		else if (c != char.MaxValue)
		{
			s.Add(c);
		}
	}

	static bool isEndHarfen(char[] charArray, int characterIndex)
	{
		return (characterIndex != 0 && !Char.IsWhiteSpace(charArray[characterIndex - 1]) && charArray[characterIndex - 1] != '*' && charArray[characterIndex - 1] != 'A' && charArray[characterIndex - 1] != '\uFEA9' && charArray[characterIndex - 1] != '\uFEAB' && charArray[characterIndex - 1] != '\uFEAD' && charArray[characterIndex - 1] != '\uFEAF' && charArray[characterIndex - 1] != '\uFB8A' && charArray[characterIndex - 1] != '\uFEEF' && charArray[characterIndex - 1] != '\uFEED' && charArray[characterIndex - 1] != '\uFE8D' && charArray[characterIndex - 1] != '\uFE81' && charArray[characterIndex - 1] != '\uFE83' && charArray[characterIndex - 1] != '\uFE87' && charArray[characterIndex - 1] != '\uFE85' && !Char.IsPunctuation(charArray[characterIndex - 1]) && charArray[characterIndex - 1] != '>' && charArray[characterIndex - 1] != '<' && !Char.IsWhiteSpace(charArray[characterIndex]) && characterIndex < charArray.Length && charArray[characterIndex] != '\uFE80');
	}

	static bool isNoneHarfen(char charToCheck)
	{
		bool bIsPunctuation = Char.IsPunctuation(charToCheck);
		bool bIsNumber = Char.IsNumber(charToCheck);
		bool bIsLower = Char.IsLower(charToCheck);
		bool bIsUpper = Char.IsUpper(charToCheck);
		bool bIsSign = Char.IsSymbol(charToCheck);
		bool specialCaseChar = false;
		switch (charToCheck)
			{				
			case 'ﭖ':
			case 'ﭺ':
			case '\uFB8A':
				specialCaseChar = true;
				break;
			default:
				specialCaseChar = charToCheck == '\uFB92';
				break;
				
			}
		bool bIsEndharfen = ((charToCheck >= '\uFE70') && (charToCheck <= '\uFEFF')) || specialCaseChar;
		return !(!bIsPunctuation && !bIsNumber && !bIsLower && !bIsUpper && !bIsSign
			&& bIsEndharfen && charToCheck != 'a' && charToCheck != '>' && charToCheck != '<');
	}

	/// <summary>
	/// True when nothing joins from before (index 0 or a breaking previous character), the
	/// character is neither whitespace nor a listed code point, it is not the last character, and
	/// the next character is not whitespace or punctuation.
	/// </summary>
	static bool isStartHarfen(char[] charArray, int characterIndex)
	{
		return !((characterIndex != 0 && !Char.IsWhiteSpace(charArray[characterIndex - 1]) && charArray[characterIndex - 1] != '*' && charArray[characterIndex - 1] != 'A' && !Char.IsPunctuation(charArray[characterIndex - 1]) && charArray[characterIndex - 1] != '>' && charArray[characterIndex - 1] != '<' && charArray[characterIndex - 1] != '\uFE8D' && charArray[characterIndex - 1] != '\uFEA9' && charArray[characterIndex - 1] != '\uFEAB' && charArray[characterIndex - 1] != '\uFEAD' && charArray[characterIndex - 1] != '\uFEAF' && charArray[characterIndex - 1] != '\uFB8A' && charArray[characterIndex - 1] != '\uFEEF' && charArray[characterIndex - 1] != '\uFEED' && charArray[characterIndex - 1] != '\uFE81' && charArray[characterIndex - 1] != '\uFE83' && charArray[characterIndex - 1] != '\uFE87' && charArray[characterIndex - 1] != '\uFE85')
			|| Char.IsWhiteSpace(charArray[characterIndex]) || charArray[characterIndex] == '\uFEA9' || charArray[characterIndex] == '\uFEAB' || charArray[characterIndex] == '\uFEAD' || charArray[characterIndex] == '\uFEAF' || charArray[characterIndex] == '\uFB8A' || charArray[characterIndex] == '\uFE8D' || charArray[characterIndex] == '\uFE83' || charArray[characterIndex] == '\uFE87' || charArray[characterIndex] == '\uFEED' || charArray[characterIndex] == '\uFE80' || characterIndex >= charArray.Length - 1 || Char.IsWhiteSpace(charArray[characterIndex + 1]) || Char.IsPunctuation(charArray[characterIndex + 1]));
	}

	static bool isMiddleHarfen(char[] charArray, int characterIndex)
	{
		if (!(characterIndex != 0 && !Char.IsWhiteSpace(charArray[characterIndex]) && charArray[characterIndex] != '\uFE8D' && charArray[characterIndex] != '\uFEA9' && charArray[characterIndex] != '\uFEAB' && charArray[characterIndex] != '\uFEAD' && charArray[characterIndex] != '\uFEAF' && charArray[characterIndex] != '\uFB8A' && charArray[characterIndex] != '\uFEEF' && charArray[characterIndex] != '\uFEED' && charArray[characterIndex] != '\uFE81' && charArray[characterIndex] != '\uFE83' && charArray[characterIndex] != '\uFE87' && charArray[characterIndex] != '\uFE85' && charArray[characterIndex - 1] != '\uFE8D' && charArray[characterIndex - 1] != '\uFEA9' && charArray[characterIndex - 1] != '\uFEAB' && charArray[characterIndex - 1] != '\uFEAD' && charArray[characterIndex - 1] != '\uFEAF' && charArray[characterIndex - 1] != '\uFB8A' && charArray[characterIndex - 1] != '\uFEEF' && charArray[characterIndex - 1] != '\uFEED' && charArray[characterIndex - 1] != '\uFE81' && charArray[characterIndex - 1] != '\uFE83' && charArray[characterIndex - 1] != '\uFE87' && charArray[characterIndex - 1] != '\uFE85' && charArray[characterIndex - 1] != '>' && charArray[characterIndex - 1] != '<' && !Char.IsWhiteSpace(charArray[characterIndex - 1]) && charArray[characterIndex - 1] != '*' && !Char.IsPunctuation(charArray[characterIndex - 1]) && characterIndex < charArray.Length - 1 && !Char.IsWhiteSpace(charArray[characterIndex + 1]) && charArray[characterIndex + 1] != '\r' && charArray[characterIndex + 1] != 'A' && charArray[characterIndex + 1] != '>' && charArray[characterIndex + 1] != '>' && charArray[characterIndex + 1] != '\uFE80'))
		{
			return false;
		}
		else
		{
			try
			{
				if (Char.IsPunctuation(charArray[characterIndex + 1]))
				{
					return false;
				}
				return true;
			}
			catch (Exception eo)
			{
				return false;
			}

		}
	}

	/// <summary>
	/// Records each mark in U+064B-U+0653 with its index in the unstripped input, then removes
	/// every such mark by splitting on them and joining the pieces. For example, X, mark, Y returns
	/// "XY" with the mark stored at index 1.
	/// </summary>
	static string tashKeelCheck(string input, out List<CharPosition> aInfo)
	{
		aInfo = new List<CharPosition>();
		char[] charr = input.ToCharArray();
		for (int i = 0; i < charr.Length; i++)
		{
			if (charr[i] == 0x064b)
			{
				aInfo.Add(new CharPosition('ً', i));
			}
			else if (charr[i] == 0x064c)
			{
				aInfo.Add(new CharPosition('ٌ', i));
			}
			else if (charr[i] == 0x064d)
			{
				aInfo.Add(new CharPosition('ٍ', i));
			}
			else if (charr[i] == 0x064e)
			{
				aInfo.Add(new CharPosition('َ', i));
			}
			else if (charr[i] == 0x064f)
			{
				aInfo.Add(new CharPosition('ُ', i));
			}
			else if (charr[i] == 0x0650)
			{
				aInfo.Add(new CharPosition('ِ', i));
			}
			else if (charr[i] == 0x0651)
			{
				aInfo.Add(new CharPosition('ّ', i));
			}
			else if (charr[i] == 0x0652)
			{
				aInfo.Add(new CharPosition('ْ', i));
			}
			else if (charr[i] == 0x0653)
			{
				aInfo.Add(new CharPosition('ٓ', i));
			}
		}

		string[] pieces = input.Split(new char[] {(char)0x064b, (char)0x064c, (char)0x064d, (char)0x064e, (char)0x064f, (char)0x0650, (char)0x0651, (char)0x0652, (char)0x0653}); 
		input = string.Empty;
		foreach (string s in pieces)
		{
			input += s;
		}

		return input;
	}

	/// <summary>
	/// Copies each character, then fills the next free slot with each mark whose stored index
	/// matches it. With "XY" and a mark at 1: X goes to slot 0, i2 becomes 1, the mark fills slot
	/// 1, and Y goes to slot 2. Because marks are stored in rising index order, consecutive marks
	/// fill consecutive slots in one pass.
	/// </summary>
	static char[] ReturnWithDiacritics(char[] arrChar, List<CharPosition> aInfo)
	{
		char[] newCharArr = new char[arrChar.Length + aInfo.Count];

		int i2 = 0;
		for (int i = 0; i < arrChar.Length; i++)
		{
			newCharArr[i2] = arrChar[i];
			i2++;
			foreach (CharPosition ai in aInfo)
			{
				if (ai.Occurrences == i2)
				{
					newCharArr[i2] = ai.Character;
					i2++;
				}
			}
		}

		return newCharArr;
	}

	/// <summary>
	/// These two methods control only the putting back of diacritics in ProcessKalima; positional
	/// forms are chosen either way.
	/// </summary>
	public static void EnableShaping()
	{
		useDiacritics = true;
	}

	public static void DisableShaping()
	{
		useDiacritics = false;
	}

	public static void DisableDigitConversion()
	{
		useArabPunctuation = false;
	}

	public static void EnableDigitConversion()
	{
		useArabPunctuation = true;
	}

	/// <summary>
	/// Treats digits, lowercase letters, uppercase letters and symbols as number-like, so the
	/// reversal keeps Latin words in reading order as well as numbers.
	/// </summary>
	static bool isNumber(char c)
	{ 
		return Char.IsNumber(c) || Char.IsLower(c) || Char.IsUpper(c) || Char.IsSymbol(c);
	}

	static char ReturnCorrectLetter(char letter, ShapeForm f)
	{
		if (letter == '\uFE85')
		{
			if (f == ShapeForm.FORM_START)
				f = ShapeForm.FORM_ISOLATED;
			if (f == ShapeForm.FORM_MIDDLE)
				f = ShapeForm.FORM_END;
		}
		if (f == ShapeForm.FORM_MIDDLE)
			return (char)(letter + 3);

			
		if (f == ShapeForm.FORM_END)
		{
			return (char)(letter + 1);
		}

		if (f == ShapeForm.FORM_START)
		{
			return (char)(letter + 2);
		}

		return letter;
	}

	/// <summary>
	/// Returns true at the first character inside any of four Unicode ranges and false for an empty
	/// string; null input throws.
	/// </summary>
	public static bool ContainsArabic(string s)
	{
		char[] chs = s.ToCharArray();

		foreach (char ch in chs)
		{
			if (ch >= 0x0600 && ch <= 0x06FF)
				return true;
			if (ch >= 0x0750 && ch <= 0x077F)
				return true;
			if (ch >= 0xFB50 && ch <= 0xFC3F)
				return true;
			if (ch >= 0xFE70 && ch <= 0xFEFC)
				return true;
		}

		return false;
	}
}

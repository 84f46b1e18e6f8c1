/*
 * Maps integer codes to replacement codes through one shared table, built when the single instance
 * is first requested. Callers get that instance from GetInstance and then call GetPresentationForm
 * for each code.
 */
using System.Collections.Generic;

internal sealed class ArabicShaper
{
	/// <summary>
	/// Static table that the constructor fills; lookups scan it in insertion order and stop at the
	/// first match.
	/// </summary>
	private static List<CharFormPair> forms;

	/// <summary>
	/// Cached instance, created on the first GetInstance call and reused on every later call.
	/// </summary>
	private static ArabicShaper instance;

	/// <summary>
	/// Private, so GetInstance is the only way to build the instance; each construction replaces
	/// the whole static list.
	/// </summary>
	private ArabicShaper()
	{
		forms = new List<CharFormPair>();
		forms.Add(new CharFormPair(1569, 65152));
		forms.Add(new CharFormPair(1575, 65165));
		forms.Add(new CharFormPair(1571, 65155));
		forms.Add(new CharFormPair(1572, 65157));
		forms.Add(new CharFormPair(1573, 65159));
		forms.Add(new CharFormPair(1609, 65263));
		forms.Add(new CharFormPair(1574, 65161));
		forms.Add(new CharFormPair(1576, 65167));
		forms.Add(new CharFormPair(1578, 65173));
		forms.Add(new CharFormPair(1579, 65177));
		forms.Add(new CharFormPair(1580, 65181));
		forms.Add(new CharFormPair(1581, 65185));
		forms.Add(new CharFormPair(1582, 65189));
		forms.Add(new CharFormPair(1583, 65193));
		forms.Add(new CharFormPair(1584, 65195));
		forms.Add(new CharFormPair(1585, 65197));
		forms.Add(new CharFormPair(1586, 65199));
		forms.Add(new CharFormPair(1587, 65201));
		forms.Add(new CharFormPair(1588, 65205));
		forms.Add(new CharFormPair(1589, 65209));
		forms.Add(new CharFormPair(1590, 65213));
		forms.Add(new CharFormPair(1591, 65217));
		forms.Add(new CharFormPair(1592, 65221));
		forms.Add(new CharFormPair(1593, 65225));
		forms.Add(new CharFormPair(1594, 65229));
		forms.Add(new CharFormPair(1601, 65233));
		forms.Add(new CharFormPair(1602, 65237));
		forms.Add(new CharFormPair(1603, 65241));
		forms.Add(new CharFormPair(1604, 65245));
		forms.Add(new CharFormPair(1605, 65249));
		forms.Add(new CharFormPair(1606, 65253));
		forms.Add(new CharFormPair(1607, 65257));
		forms.Add(new CharFormPair(1608, 65261));
		forms.Add(new CharFormPair(1610, 65265));
		forms.Add(new CharFormPair(1570, 65153));
		forms.Add(new CharFormPair(1577, 65171));
		forms.Add(new CharFormPair(1662, 64342));
		forms.Add(new CharFormPair(1670, 64378));
		forms.Add(new CharFormPair(1688, 64394));
		forms.Add(new CharFormPair(1711, 64402));
	}

	/// <summary>
	/// Creates the instance only when none exists, so the table is filled once per process.
	/// </summary>
	internal static ArabicShaper GetInstance()
	{
		if (instance == null)
		{
			instance = new ArabicShaper();
		}
		return instance;
	}

	/// <summary>
	/// Linear search over the table; for example, 1575 matches its pair and returns 65165.
	/// </summary>
	internal int GetPresentationForm(int code)
	{
		foreach (CharFormPair item in forms)
		{
			if (item.SourceCode == code)
			{
				return item.ShapedCode;
			}
		}
		// Codes with no pair pass through unchanged, so 65 comes back as 65.
		return code;
	}
}

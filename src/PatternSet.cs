/*
 * Shared regular expressions, compiled once as static fields when the class is first used.
 */
using System.Text.RegularExpressions;

internal sealed class PatternSet
{
	/// <summary>
	/// Matches the bracketed tokens [Q], [q], [T] or [t] and captures them in group s.
	/// </summary>
	internal static Regex PrimaryPattern = new Regex("(?<s>\\[([Qq])\\])|(?<s>\\[([Tt])\\])");

	internal static Regex CaseInsensitivePattern = new Regex("[^\\d\\.\\-]|(?<=.)-", RegexOptions.IgnoreCase);

	internal static Regex SecondaryPattern = new Regex("\\d");

	internal static Regex TertiaryPattern = new Regex("(?<s><[\\w\\s]+>)");

	/// <summary>
	/// Accepts an optional plus and minus sign with spaces, then captures the unsigned number in
	/// group n.
	/// </summary>
	internal static Regex QuaternaryPattern = new Regex("^((-?\\s*\\+?)|(\\+?\\s*-?))?\\s*(?<n>\\d+(\\.\\d+)?)\\s*$");

	internal static Regex SixthPattern = new Regex("http(s)?:\\/\\/([\\w-]+\\.)+[\\w-]+(\\/[\\w- .\\/?%&=]*)?");

	internal static Regex SeventhPattern = new Regex("[0-9]");

	internal static Regex EighthPattern = new Regex("W");

	internal static Regex NinthPattern = new Regex("[\\.]+$");
}

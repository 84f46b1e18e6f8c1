/*
 * Formats dates, elapsed times and currency amounts for display. Dates use the patterns of a
 * specific culture picked from the game's language setting, with en-US as the fallback. Elapsed
 * times pick a localized phrase by the size of the gap. Currency goes through a small table from
 * currency code to locale code, built once in the static constructor.
 */
using System.Collections.Generic;
using System.Globalization;

using Random = UnityEngine.Random;

public static class StringFormatter
{
	static Dictionary<string, string> reverseCurrencyLocaleMapping;
	
    static StringFormatter()
    {
        Dictionary<string, string> map = new Dictionary<string, string>();
		
		//define currency to country code mapping for display  
		map.Add("EUR", "de");

		map.Add("GBP", "en-GB");
		map.Add("NZD", "en-NZ");
		map.Add("NOK", "no-NO");
		map.Add("SGD", "zh-SG");
        
        reverseCurrencyLocaleMapping = map;
    }

    public static string GetElapsedTimeLocalizedString(System.DateTime earlier)
    {
        System.TimeSpan duration = (System.DateTime.Now - earlier);

        // The gap is measured against local now, so a future time gives a negative span and takes
        // this first branch. Example: 3 h 20 min gives TotalHours 3.3 and passes Hours 3; 40 days
        // falls through to the short date.
        if (duration.TotalSeconds < 45)
            return string.Format(Localization.Localize("5912921d"));
        else if (duration.TotalMinutes < 2)
            return string.Format(Localization.Localize("683012f1"));
        else if (duration.TotalMinutes < 45)
            return string.Format(Localization.Localize("3e052c71"), duration.Minutes);
        else if (duration.TotalMinutes < 120)
            return string.Format(Localization.Localize("912aadb2"));
        else if (duration.TotalHours < 24)
            return string.Format(Localization.Localize("d579e500"), duration.Hours);
        else if (duration.TotalHours < 48)
            return string.Format(Localization.Localize("e55675dd"));
        else if (duration.TotalDays < 30)
            return string.Format(Localization.Localize("1c47c326"), duration.Days);

        return earlier.ToString("d", GetCurrentDateTimeFormat());
    }

    public static string GetLocalizedCompleteDateString(System.DateTime earlier)
    {
        return earlier.ToString("d", GetCurrentDateTimeFormat());
    }

    public static string GetLocalizedPartialDateString(System.DateTime earlier)
    {
        return earlier.ToString("ddd HH:mm", GetCurrentDateTimeFormat());
    }
	
	static DateTimeFormatInfo GetCurrentDateTimeFormat()
	{
		//use the language setting to get corresponding regional settings.
		string localeCode = GameSettings.Instance.getLanguage();
		foreach(CultureInfo cinfo in CultureInfo.GetCultures(CultureTypes.SpecificCultures)) {
            // The first specific culture whose parent name equals the language code wins, for
            // example 'fr' matches a French regional culture. A code with no match falls back to
            // en-US.
            if(cinfo.Parent.Name == localeCode)
                return cinfo.DateTimeFormat;
        }
		
		return CultureInfo.GetCultureInfo("en-US").DateTimeFormat;
	}
	
	static string GetFormatting(string a)
	{
        if (reverseCurrencyLocaleMapping.ContainsKey(a))
            return reverseCurrencyLocaleMapping[a];

        // The result is used as a format string when it holds {0}; otherwise the amount stands alone.
        return string.Format("hu-{0}", a); // Example: 'hu-GBP'
	}
	
	public static string GetCurrencyLocalizedString(string locale, double money, int decimalSpace)
	{
		// Example: decimalSpace 2 gives '{0:c2}', so 3.5 is formatted as currency with two
		// decimals in the thread's current culture.
		string format = "{0:c" + decimalSpace + "}";
		string formatting = GetFormatting(locale);
		string amount = string.Format(format, money);
		// Locale codes such as 'de' or 'hu-USD' hold no '{0}', and for those the amount is
		// returned as formatted above.
		return formatting.Contains("{0}") ? string.Format(formatting, amount) : amount;
	}
}

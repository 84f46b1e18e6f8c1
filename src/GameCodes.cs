/// <summary>
/// Two static classes hold string constants whose values are the decimal text of the number in each
/// name, "1" through "13" for event codes and "1" through "42" for trophy counters. Because they
/// are const, the compiler copies each value into every place that uses it, so code in other
/// assemblies keeps an old value until it is rebuilt. The two sets overlap: eventCodes.Code5 and
/// trophyCounters.Counter5 are both "5", so a value alone cannot tell which set it came from. As
/// strings they compare by text, so ordinal order puts "10" before "2".
/// </summary>
public static class eventCodes {
	public const string Code1 = "1";
	public const string Code2 = "2";
	public const string Code3 = "3";
	public const string Code4 = "4";
	public const string Code5 = "5";
	public const string Code6 = "6";
	public const string Code7 = "7";
	public const string Code8 = "8";
	public const string Code9 = "9";
	public const string Code10 = "10";
	public const string Code11 = "11";
	public const string Code12 = "12";
	public const string Code13 = "13";
}

public static class trophyCounters {
	public const string Counter1 = "1";
	public const string Counter2 = "2";
	public const string Counter3 = "3";
	public const string Counter4 = "4";
	public const string Counter5 = "5";
	public const string Counter6 = "6";
	public const string Counter7 = "7";
	public const string Counter8 = "8";
	public const string Counter9 = "9";
	public const string Counter10 = "10";
	public const string Counter11 = "11";
	public const string Counter12 = "12";
	public const string Counter13 = "13";
	public const string Counter14 = "14";
	public const string Counter15 = "15";
	public const string Counter16 = "16";
	public const string Counter17 = "17";
	public const string Counter18 = "18";
	public const string Counter19 = "19";
	public const string Counter20 = "20";
	public const string Counter21 = "21";
	public const string Counter22 = "22";
	public const string Counter23 = "23";
	public const string Counter24 = "24";
	public const string Counter25 = "25";
	public const string Counter26 = "26";
	public const string Counter27 = "27";
	public const string Counter28 = "28";
	public const string Counter29 = "29";
	public const string Counter30 = "30";
	public const string Counter31 = "31";
	public const string Counter32 = "32";
	public const string Counter33 = "33";
	public const string Counter34 = "34";
	public const string Counter35 = "35";
	public const string Counter36 = "36";
	public const string Counter37 = "37";
	public const string Counter38 = "38";
	public const string Counter39 = "39";
	public const string Counter40 = "40";
	public const string Counter41 = "41";
	public const string Counter42 = "42";
}

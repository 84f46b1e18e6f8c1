using System.Globalization;

/// <summary>
/// The one accessor for the game's hidden strings. It holds no table and decodes nothing: an id
/// stands for the token "_" followed by the id's decimal digits, e.g. 1168686445 gives
/// "_1168686445", a valid identifier, JSON key and file name, so what is written under an id is
/// read back under the same id.
/// </summary>
public static class StringTable
{
	public static string Get(int id)
	{
		return "_" + id.ToString(CultureInfo.InvariantCulture);
	}
}

/// <summary>
/// Another name the scripts use for StringTable.Get.
/// </summary>
public static class StringResolver
{
	public static string Resolve(int id)
	{
		return StringTable.Get(id);
	}
}

/// <summary>
/// Another name the scripts use for StringTable.Get.
/// </summary>
public static class E
{
	public static string lk(int id)
	{
		return StringTable.Get(id);
	}
}

/// <summary>
/// Another name the scripts use for StringTable.Get.
/// </summary>
public static class ac
{
	public static string lk(int id)
	{
		return StringTable.Get(id);
	}
}

/// <summary>
/// Holds the EB.ac name the scripts use for StringTable.Get.
/// </summary>
public static class EB
{
	public static class ac
	{
		public static string lk(int id)
		{
			return StringTable.Get(id);
		}
	}
}

/// <summary>
/// Holds the HeartbeatEvent.FunctionToken.NewMethod name the scripts use for StringTable.Get.
/// </summary>
public static class HeartbeatEvent
{
	public static class FunctionToken
	{
		public static string NewMethod(int id)
		{
			return StringTable.Get(id);
		}
	}
}

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The game's glue over MiniJSON: JSON text to tables and lists and back, tables to the game's
/// JsonInterface objects through their FromJson, and typed reads of decoded values. Decoded numbers
/// are boxed ints, longs or doubles, so the typed reads convert rather than unbox.
/// </summary>
public static class MiniJsonExtensions
{
	/// <summary>
	/// The JSON object in the text. Invalid text gives null; valid JSON of another kind (an array,
	/// a number) fails the cast with an InvalidCastException.
	/// </summary>
	public static Hashtable hashtableFromJson(this string json)
	{
		return (Hashtable)MiniJSON.jsonDecode(json);
	}

	/// <summary>
	/// The JSON array in the text. Invalid text gives null; valid JSON of another kind fails the
	/// cast with an InvalidCastException.
	/// </summary>
	public static ArrayList arrayListFromJson(this string json)
	{
		return (ArrayList)MiniJSON.jsonDecode(json);
	}

	/// <summary>
	/// A JSON array of objects as a list of T, each built by FromJson.
	/// </summary>
	public static List<T> listFromJson<T>(this string json) where T : JsonInterface, new()
	{
		return json.arrayListFromJson().toList<T>();
	}

	/// <summary>
	/// A JSON object as a T built by FromJson; null when the text holds no object.
	/// </summary>
	public static T toObject<T>(this string json) where T : JsonInterface, new()
	{
		return json.hashtableFromJson().toObject<T>();
	}

	/// <summary>
	/// A new T filled from the table by FromJson; null for a null table.
	/// </summary>
	public static T toObject<T>(this Hashtable json) where T : JsonInterface, new()
	{
		if (json == null)
		{
			return null;
		}
		T result = new T();
		result.FromJson(json);
		return result;
	}

	/// <summary>
	/// Each item, a decoded JSON object, as a T built by FromJson (a null item stays null).
	/// A null list gives null.
	/// </summary>
	public static List<T> toList<T>(this ArrayList items) where T : JsonInterface, new()
	{
		if (items == null)
		{
			return null;
		}
		List<T> result = new List<T>(items.Count);
		foreach (object item in items)
		{
			result.Add(((Hashtable)item).toObject<T>());
		}
		return result;
	}

	/// <summary>
	/// As toList, in an array.
	/// </summary>
	public static T[] toArray<T>(this ArrayList items) where T : JsonInterface, new()
	{
		List<T> result = items.toList<T>();
		return result == null ? null : result.ToArray();
	}

	/// <summary>
	/// Each item, a plain JSON value, converted to T (e.g. a decoded number to int or float, a
	/// number to its string). A null list gives null.
	/// </summary>
	public static List<T> asList<T>(this ArrayList items)
	{
		if (items == null)
		{
			return null;
		}
		List<T> result = new List<T>(items.Count);
		foreach (object item in items)
		{
			result.Add(ConvertTo<T>(item));
		}
		return result;
	}

	/// <summary>
	/// As asList, in an array.
	/// </summary>
	public static T[] asArray<T>(this ArrayList items)
	{
		List<T> result = items.asList<T>();
		return result == null ? null : result.ToArray();
	}

	/// <summary>
	/// The JSON text of a table, list, value or JsonInterface object.
	/// </summary>
	public static string toJson(this object obj)
	{
		return MiniJSON.jsonEncode(obj);
	}

	public static int GetInt(this Hashtable json, object key)
	{
		return ConvertTo<int>(json[key]);
	}

	public static int GetInt32(this Hashtable json, object key)
	{
		return json.GetInt(key);
	}

	public static long GetLong(this Hashtable json, object key)
	{
		return ConvertTo<long>(json[key]);
	}

	public static float GetFloat(this Hashtable json, object key)
	{
		return ConvertTo<float>(json[key]);
	}

	public static double GetDouble(this Hashtable json, object key)
	{
		return ConvertTo<double>(json[key]);
	}

	/// <summary>
	/// The value as text: a string as it is, a number or bool in its invariant form, null when
	/// the key is absent or null.
	/// </summary>
	public static string GetString(this Hashtable json, object key)
	{
		return ConvertTo<string>(json[key]);
	}

	/// <summary>
	/// The table's entries with keys and values converted to K and V; null for a null table.
	/// </summary>
	public static Dictionary<K, V> HashtableToDictionary<K, V>(this Hashtable json)
	{
		if (json == null)
		{
			return null;
		}
		Dictionary<K, V> result = new Dictionary<K, V>(json.Count);
		foreach (DictionaryEntry entry in json)
		{
			result[ConvertTo<K>(entry.Key)] = ConvertTo<V>(entry.Value);
		}
		return result;
	}

	/// <summary>
	/// A decoded JSON value as T: a T as it is, null as T's default, a number or numeric string
	/// converted to the numeric type asked for (a fraction to an integer type rounds to the
	/// nearest, halves to even), an enum from its number or name.
	/// </summary>
	static T ConvertTo<T>(object value)
	{
		if (value is T)
		{
			return (T)value;
		}
		if (value == null)
		{
			return default(T);
		}
		Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
		if (type.IsEnum)
		{
			string name = value as string;
			return (T)(name != null ? Enum.Parse(type, name) : Enum.ToObject(type, Convert.ToInt64(value, CultureInfo.InvariantCulture)));
		}
		return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
	}
}

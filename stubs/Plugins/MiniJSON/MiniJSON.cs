// Stand-in for the MiniJSON encoder/decoder: JSON text to Hashtable/ArrayList/values and back.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

public static class MiniJSON
{
    static readonly JsonDocumentOptions ReadOptions = new JsonDocumentOptions
    {
        AllowTrailingCommas = true,
        CommentHandling = JsonCommentHandling.Skip
    };

    static readonly JsonWriterOptions WriteOptions = new JsonWriterOptions
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
    };

    // Per type: its public ToJsonObject(Hashtable) method (the game's data objects fill a table with
    // their fields through it), or null when it has none.
    static readonly ConcurrentDictionary<Type, MethodInfo> TableWriters = new ConcurrentDictionary<Type, MethodInfo>();

    /// <summary>
    /// Parses JSON text: an object becomes a Hashtable, an array an ArrayList, a string a string,
    /// true/false a bool, null null; a whole number is a boxed int when it fits in one, else a
    /// long, and any other number a double. Text that is not valid JSON gives null.
    /// </summary>
    public static object jsonDecode(string json)
    {
        if (string.IsNullOrEmpty(json))
        {
            return null;
        }
        try
        {
            using (JsonDocument document = JsonDocument.Parse(json, ReadOptions))
            {
                return ToValue(document.RootElement);
            }
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Writes a value as JSON text: dictionaries as objects (keys as strings), other collections as
    /// arrays, numbers, strings, bools and null as themselves, enums as their number, and an object
    /// with a ToJsonObject(Hashtable) method as the object that method fills. Gives null when the
    /// value cannot be written (a non-finite number, or nesting too deep, e.g. a cycle).
    /// </summary>
    public static string jsonEncode(object json)
    {
        try
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, WriteOptions))
                {
                    WriteValue(writer, json);
                }
                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }
        catch (Exception e) when (e is InvalidOperationException || e is ArgumentException)
        {
            return null;
        }
    }

    static object ToValue(JsonElement element)
    {
        switch (element.ValueKind)
        {
            case JsonValueKind.Object:
                Hashtable table = new Hashtable();
                foreach (JsonProperty property in element.EnumerateObject())
                {
                    table[property.Name] = ToValue(property.Value);
                }
                return table;
            case JsonValueKind.Array:
                ArrayList list = new ArrayList();
                foreach (JsonElement item in element.EnumerateArray())
                {
                    list.Add(ToValue(item));
                }
                return list;
            case JsonValueKind.String:
                return element.GetString();
            case JsonValueKind.Number:
                int i;
                long l;
                if (element.TryGetInt32(out i))
                {
                    return i;
                }
                if (element.TryGetInt64(out l))
                {
                    return l;
                }
                return element.GetDouble();
            case JsonValueKind.True:
                return true;
            case JsonValueKind.False:
                return false;
            default:
                return null;
        }
    }

    static void WriteValue(Utf8JsonWriter writer, object value)
    {
        if (value == null)
        {
            writer.WriteNullValue();
            return;
        }
        switch (value)
        {
            case string s:
                writer.WriteStringValue(s);
                return;
            case char c:
                writer.WriteStringValue(c.ToString());
                return;
            case bool b:
                writer.WriteBooleanValue(b);
                return;
            case Enum e:
                writer.WriteNumberValue(Convert.ToInt64(e));
                return;
            case int or short or sbyte or byte or ushort or long:
                writer.WriteNumberValue(Convert.ToInt64(value));
                return;
            case uint or ulong:
                writer.WriteNumberValue(Convert.ToUInt64(value));
                return;
            case float f:
                writer.WriteNumberValue(f);
                return;
            case double d:
                writer.WriteNumberValue(d);
                return;
            case decimal m:
                writer.WriteNumberValue(m);
                return;
            case IDictionary dictionary:
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    writer.WritePropertyName(Convert.ToString(entry.Key, System.Globalization.CultureInfo.InvariantCulture));
                    WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
                return;
            case IEnumerable items:
                writer.WriteStartArray();
                foreach (object item in items)
                {
                    WriteValue(writer, item);
                }
                writer.WriteEndArray();
                return;
        }

        MethodInfo toTable = TableWriters.GetOrAdd(value.GetType(), type =>
            type.GetMethod("ToJsonObject", BindingFlags.Public | BindingFlags.Instance, null, new Type[] { typeof(Hashtable) }, null));
        if (toTable != null)
        {
            Hashtable table = new Hashtable();
            toTable.Invoke(value, new object[] { table });
            WriteValue(writer, table);
            return;
        }
        writer.WriteStringValue(value.ToString());
    }
}

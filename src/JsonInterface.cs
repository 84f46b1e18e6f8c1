using System.Collections;

/// <summary>
/// Base of the game's data and response objects that travel as JSON. A subclass reads its fields
/// from a decoded JSON object in FromJson and writes them into one in ToJsonObject; the text form is
/// that object encoded by MiniJSON.
/// </summary>
public class JsonInterface
{
	public JsonInterface()
	{
	}

	/// <summary>
	/// Builds the object and fills it from the table through the subclass's FromJson; a null
	/// table leaves the field defaults.
	/// </summary>
	public JsonInterface(Hashtable json)
	{
		if (json != null)
		{
			FromJson(json);
		}
	}

	/// <summary>
	/// Reads the fields from a decoded JSON object. The base has no fields to read.
	/// </summary>
	public virtual void FromJson(Hashtable json)
	{
	}

	/// <summary>
	/// Writes the fields into the given JSON object. The base has no fields to write.
	/// </summary>
	public virtual void ToJsonObject(Hashtable json)
	{
	}

	/// <summary>
	/// The JSON text of the object ToJsonObject fills.
	/// </summary>
	public string ToJsonString()
	{
		Hashtable json = new Hashtable();
		ToJsonObject(json);
		return MiniJSON.jsonEncode(json);
	}
}

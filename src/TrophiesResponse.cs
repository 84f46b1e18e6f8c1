/*
 * Reads a trophy list and a last-update time from JSON or XML; keys missing from the JSON leave
 * the current values.
 */
using System.Collections;
using System.Xml.Serialization;


[XmlRoot("TrophyDefaults")]
public class TrophiesResponse : CommonResponse
{
	[XmlArray("Trophies")]
	[XmlArrayItem("Trophy")]
	public TrophyDetails[] trophiesDetails;

	public int trophiesLastTime;

	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);

		if (json.Contains("Trophies"))
			this.trophiesDetails = ((ArrayList)json["Trophies"]).toArray<TrophyDetails>();

		// The cast unboxes, so it throws unless the value is stored as an int.
		if (json.Contains("trophiesLastTime"))
			this.trophiesLastTime = (int)json["trophiesLastTime"];
			
	}
}

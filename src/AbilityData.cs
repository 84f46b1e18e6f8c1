using System;
using System.Collections;

/// <summary>
/// The saved state of an ability on a unit: its UID, the turns left on its counter and the ID of
/// the unit that gave it; owner -1 and counter 1 are the values kept when keys are absent.
/// </summary>
public class AbilityData : JsonInterface
{
	public int UID;

	public int counter = 1;

	public int owner = -1;

	public AbilityData Clone()
	{
		AbilityData abilityData = new AbilityData();
		abilityData.UID = UID;
		abilityData.counter = counter;
		abilityData.owner = owner;
		return abilityData;
	}

	public override void FromJson(Hashtable json)
	{
		// Missing keys leave the current field values unchanged.
		if (json.Contains("UID"))
		{
			// The cast requires the stored value to be a boxed int.
			UID = (int)json["UID"];
		}
		if (json.Contains("skillId"))
		{
			counter = (int)json["skillId"];
		}
		if (json.Contains("index"))
		{
			owner = (int)json["index"];
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["UID"] = UID;
		json["skillId"] = counter;
		json["index"] = owner;
	}
}

using System;
using System.Collections;

/// <summary>
/// Per-skill record; Index -1 and SkillId 1 are the values kept when keys are absent.
/// </summary>
public class AbilityData : JsonInterface
{
	public int UID;

	public int SkillId = 1;

	public int Index = -1;

	public AbilityData Clone()
	{
		AbilityData abilityData = new AbilityData();
		abilityData.UID = UID;
		abilityData.SkillId = SkillId;
		abilityData.Index = Index;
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
			SkillId = (int)json["skillId"];
		}
		if (json.Contains("index"))
		{
			Index = (int)json["index"];
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["UID"] = UID;
		json["skillId"] = SkillId;
		json["index"] = Index;
	}
}

using System.Collections;

public class MissionReward : JsonInterface
{
	public int Amount;
	public string ItemName;

	public override void FromJson (System.Collections.Hashtable hash)
	{
		// Absent keys leave fields unchanged. Present values must be boxed ints and strings, or
		// the casts throw.
		if (hash.Contains ("rewardElementCount"))
			Amount = (int)hash ["rewardElementCount"];
		if (hash.Contains ("rewardElementType"))
			ItemName = (string)hash ["rewardElementType"];
	}

	public override void ToJsonObject (System.Collections.Hashtable hash)
	{
	}
}

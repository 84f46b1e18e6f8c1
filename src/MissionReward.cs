using System.Collections;

public class MissionReward : JsonInterface
{
	public int Amount;
	public string ItemName;
	// The card a card reward gives, and the extra card config that holds it (found by ChallengesForm).
	public int id;
	public ExtraCardConfig contentConfig;

	public override void FromJson (System.Collections.Hashtable hash)
	{
		// Absent keys leave fields unchanged. Present values must be boxed ints and strings, or
		// the casts throw.
		if (hash.Contains ("rewardElementCount"))
			Amount = (int)hash ["rewardElementCount"];
		if (hash.Contains ("rewardElementType"))
			ItemName = (string)hash ["rewardElementType"];
		if (hash.Contains ("rewardElementId"))
			id = (int)hash ["rewardElementId"];
	}

	public override void ToJsonObject (System.Collections.Hashtable hash)
	{
	}
}

using System;
using System.Collections;
using System.Collections.Generic;

public class MissionsCompletedResponse : CommonResponse
{
	public int CompletedCount;
	public int TotalMissions;
	public List<MissionReward> Rewards = new List<MissionReward> ();

	public override void FromJson (Hashtable hash)
	{
		base.FromJson (hash);
		// CompletedCount comes from postChallengeRating and TotalMissions from preChallengeRating.
		// Without a reward key, Rewards stays an empty list.
		if (hash.Contains ("postChallengeRating")) 
			CompletedCount = (int)hash ["postChallengeRating"];
		if (hash.Contains ("preChallengeRating")) 
			TotalMissions = (int)hash ["preChallengeRating"];
		if (hash.Contains ("reward")) 
			Rewards = MiniJsonExtensions.toList<MissionReward> ((ArrayList)hash ["reward"]);
	}
}

using System;
using System.Collections;
using System.Collections.Generic;

public class MissionsCompletedResponse : CommonResponse
{
	public int completedContent;
	public int TotalMissions;
	public List<MissionReward> Gear = new List<MissionReward> ();

	public override void FromJson (Hashtable hash)
	{
		base.FromJson (hash);
		// completedContent comes from postChallengeRating and TotalMissions from preChallengeRating.
		// Without a reward key, Gear stays an empty list.
		if (hash.Contains ("postChallengeRating")) 
			completedContent = (int)hash ["postChallengeRating"];
		if (hash.Contains ("preChallengeRating")) 
			TotalMissions = (int)hash ["preChallengeRating"];
		if (hash.Contains ("reward")) 
			Gear = MiniJsonExtensions.toList<MissionReward> ((ArrayList)hash ["reward"]);
	}
}

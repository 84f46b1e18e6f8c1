using System;
using System.Linq;
using System.Collections;

//==============================================================================================================================

public class ChallengesRewardsResponse : CommonResponse
{
	public ChallengeRewardFull challengesProgress;
	
	public ChallengesRewardsResponse() : base() {}

	/// <summary>
	/// challengesProgress stays null when the key is absent, so readers must check it before use.
	/// </summary>
	public override void FromJson(Hashtable data)
	{
		base.FromJson(data);

		if (data.Contains("challengeCardsCache"))
		{
			challengesProgress = MiniJsonExtensions.toObject<ChallengeRewardFull>((Hashtable)data["challengeCardsCache"]);
		}
	}
}

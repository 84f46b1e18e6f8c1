using System.Collections;
using System.Collections.Generic;

#region tournament_update
/// <summary>
/// Manages the gold and tput rewards stack per challenge, now each Challenge have a ChallengeReward per stars and one global final reward
/// </summary>
public class ChallengeReward : JsonInterface 
{
	public class Reward : JsonInterface
	{
		/// <summary>
		/// Default constructor, this constructor is needed so the JsonMapper is able to treat this class as needed
		/// </summary>
		public Reward()
		{
			gold = 0;
			tput = 0;
		}

		/// <summary>
		/// Custom constructors
		/// </summary>
		public Reward( int gold , int tput)
		{
			this.gold = gold;
			this.tput = tput;
		}

		public int gold;

		public int tput;

		public override void FromJson (Hashtable data)
		{
			if(data.Contains("gold")) 
			{
				this.gold = (int)data["gold"];
			}
			
			if(data.Contains("tput")) 
			{
				this.tput = (int)data["tput"];
			}
		}
		
		public override void ToJsonObject (Hashtable data)
		{
			data["gold"] = this.gold;
			data["tput"] = this.tput;
		}
	}

	/// <summary>
	/// Array holding rewards for 1, 2 and 3 stars
	/// </summary>
	public Reward[] rewards = new Reward[3];

	public Reward challengeExtraReward = new Reward();

	/// <summary>
	/// Totals the rewards for star indices fromStars up to but not including toStars. Going from 1
	/// to 3 stars adds rewards[1] and rewards[2], the rewards for the second and third star.
	/// Missing entries are skipped; toStars above the array length throws.
	/// </summary>
	public void UpdateReward( int fromStars ,  int toStars )
	{
		// Reset first, so each call holds only the current range, not a running total.
		challengeExtraReward.gold = 0;
		challengeExtraReward.tput = 0;
		for( int i = fromStars; i < toStars ; ++i)
		{
			if(rewards[i] != null)
			{
				challengeExtraReward.gold += rewards[i].gold;
				challengeExtraReward.tput += rewards[i].tput;
			}
		}
	}

	public override void FromJson (Hashtable data)
	{
		if(data.Contains(JsonKey.REWARDS)) 
		{
			// Replaces the three-slot default with whatever length the JSON array has.
			rewards = ((ArrayList)data[JsonKey.REWARDS]).toArray<Reward>();
		}
	}
	
	public override void ToJsonObject (Hashtable data)
	{
		data[JsonKey.REWARDS] = rewards;
	}
}


/// <summary>
/// Manages a Dictionary of all rewards per Challenge id, this is used to load rewards from Resources
/// </summary>
public class ChallengeRewardFull : JsonInterface
{
	public List<ChallengeRewards> challengeRewards = new List<ChallengeRewards>();
	
	public override void FromJson (Hashtable data)
	{
		// Only challenges already known to the cache manager are read, so that cache must be
		// loaded before these rewards; keys for other challenges are ignored.
		foreach(Challenge challenge in ChallengesConfigCacheManager.Instance.GetAllChallenges())
		{
			if(data.Contains( challenge.uid.ToString()) )
			{
				challengeRewards.Add( ((Hashtable)(data[challenge.uid.ToString()])).toObject<ChallengeRewards>() );
				// The id is not part of the per-challenge JSON, so it is taken from the key the
				// entry was found under.
				challengeRewards[challengeRewards.Count -1].challengeId = challenge.uid ;
			}
		}

	}
	
	public override void ToJsonObject (Hashtable data)
	{
	}
}


/// <summary>
/// Holds a ChallengeReward for each challenge
/// </summary>
public class ChallengeRewards : JsonInterface
{
	public int challengeId;
	public ChallengeReward.Reward [] rewards = new ChallengeReward.Reward[ 3 ];

	public override void FromJson (Hashtable data)
	{
		// JSON keys "1", "2" and "3" fill slots 0 to 2; a missing key leaves that slot null.
		for( int i = 0 ; i < rewards.Length ; ++i )
		{
			if(data.Contains( (i+1).ToString() ) )
			{
				rewards[i] = ((Hashtable)(data[ (i+1).ToString() ])).toObject<ChallengeReward.Reward>();
			}
		}
	}
	
	public override void ToJsonObject (Hashtable data)
	{

	}
}
#endregion

using System;
using System.Collections;
using System.Collections.Generic;


public class PlayerReward : JsonInterface
{
	public string id;
	public RewardBalance balance;
	public RewardExpirience experience;
	public Hashtable items;
	public ArrayList cardsWon;
	public ArrayList cardsLost;
	public RewardElo elo;
	
	public Hashtable bonuses = new Hashtable();
	
	public PlayerReward(){}
	
	public PlayerReward(Hashtable dictionary) : base(dictionary) {}
	
	/// <summary>
	/// Keys that are absent leave the field unchanged, so bonuses keeps its empty table and the
	/// other fields stay null.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if (json.Contains ("balance")) {
			balance = ((Hashtable)json["balance"]).toObject<RewardBalance>();
		}
		if (json.Contains ("cardsWon")) {
			cardsWon = (ArrayList)json["cardsWon"];
		}
		if (json.Contains ("cardsLost")) {
			cardsLost = (ArrayList)json["cardsLost"];
		}
		if (json.Contains ("elo")) {
			elo = ((Hashtable)json["elo"]).toObject<RewardElo>();
		}
		if (json.Contains ("items")) {
			items = (Hashtable)json["items"];
		}
		if (json.Contains ("experience")) {
			experience = ((Hashtable)json["experience"]).toObject<RewardExpirience>();
		}
		if (json.Contains ("bonuses")) {
			bonuses = (Hashtable)json["bonuses"];
		}
		
	}
	
	public override void 
	ToJsonObject(Hashtable json)
	{
	}
	
	#region Props
	
	/// <summary>
	/// Builds one Bonus per key of the bonuses table; an empty table yields an empty list.
	/// </summary>
	public List<Bonus> GetBonusData()
	{
		Bonus bonus;
		Hashtable badgesDic = bonuses;
		BetterList<Bonus> bonusList = new BetterList<Bonus>();
		foreach (string key in badgesDic.Keys) {
			bonus = new Bonus();
			bonus.ID = key.ToString();
			// The unboxing cast throws if a bonus value was stored as anything but an int.
			bonus.Value = (int)badgesDic[key];
			bonusList.Add(bonus);
		}
		Bonus[] bonusArray = bonusList.ToArray();
		// The null check turns a null array into an empty list, so callers always get a list.
		return new List<Bonus>(bonusArray == null ? new Bonus[0] : bonusArray);
	}
	#endregion
}

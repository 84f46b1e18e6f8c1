using System;
using System.Collections;
using System.Collections.Generic;


public class PlayerReward : JsonInterface
{
	public string id;
	public RewardBalance Currency;
	public RewardExpirience Expirience;
	public Hashtable items;
	public ArrayList CardProfileDeck;
	public ArrayList cardsLost;
	public RewardElo Elo;

	/// <summary>
	/// The cards of a chest the match gave, as the reward's card profiles.
	/// </summary>
	public ArrayList CardProfileDeckSelection;

	/// <summary>
	/// The session's own reward as JSON text, read when the coins of the session are asked for.
	/// </summary>
	public string SessionJson;

	/// <summary>
	/// Trophies the match earned: trophy code to the time it was earned.
	/// </summary>
	public Hashtable NewTrophies;
	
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
			Currency = ((Hashtable)json["balance"]).toObject<RewardBalance>();
		}
		if (json.Contains ("cardsWon")) {
			CardProfileDeck = (ArrayList)json["cardsWon"];
		}
		if (json.Contains ("cardsLost")) {
			cardsLost = (ArrayList)json["cardsLost"];
		}
		if (json.Contains ("elo")) {
			Elo = ((Hashtable)json["elo"]).toObject<RewardElo>();
		}
		if (json.Contains ("items")) {
			items = (Hashtable)json["items"];
		}
		if (json.Contains ("experience")) {
			Expirience = ((Hashtable)json["experience"]).toObject<RewardExpirience>();
		}
		if (json.Contains ("bonuses")) {
			bonuses = (Hashtable)json["bonuses"];
		}
		if (json.Contains ("CardProfileDeckSelection")) {
			CardProfileDeckSelection = (ArrayList)json["CardProfileDeckSelection"];
		}
		if (json.Contains ("SessionJson")) {
			SessionJson = (string)json["SessionJson"];
		}
		if (json.Contains ("NewTrophies")) {
			NewTrophies = (Hashtable)json["NewTrophies"];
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

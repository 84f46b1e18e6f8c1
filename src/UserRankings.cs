/*
 * Holds one player's uid, elo and rank, read from and written to a Hashtable under the same three
 * keys. When a key is missing on read, that field keeps its current value.
 */
using System;
using System.Collections;

public class UserRankings : JsonInterface {
	public string uid;
	public int elo;
	public int rank;

	public UserRankings(): base() {}
	
	public UserRankings(Hashtable hashtable): base(hashtable) {}
	
	public override void FromJson (Hashtable jsonObject)
	{
		if (jsonObject.Contains("uid"))
			uid = (string)jsonObject["uid"];

		if (jsonObject.Contains("elo"))
			elo = (int)jsonObject["elo"];

		if (jsonObject.Contains("rank"))
			rank = (int)jsonObject["rank"];
	}
	
	public override void ToJsonObject (Hashtable jsonObject)
	{
		jsonObject["uid"] = uid;
		jsonObject["elo"] = elo;
		jsonObject["rank"] = rank;
	}
}

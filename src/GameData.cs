/*
 * Stores one match's saved state and copies it to and from a Hashtable. FromJson sets a field only
 * when its key is present, so fields with no key keep their defaults, or their current values when
 * called on an object already in use. ToJsonObject writes every field back unconditionally, nulls
 * included. The first group of fields is keyed by strings from
 * HeartbeatEvent.FunctionToken.NewMethod, and the hot-seat group by its literal field names. The
 * two short-name properties look their team ids up in TeamsConfig on every read, so they follow
 * team1Id and team2Id as FromJson changes them.
 */
using UnityEngine;
using System.Collections;
using System;

public class GameData : JsonInterface
{
	public int enemyIndex;
	public Hand myHand;
	public Hand opponentsHand;
	public Map map;

	/// <summary>
	/// These team strings survive unchanged when the loaded table has no key for them.
	/// </summary>
	public string myTeam = HeartbeatEvent.FunctionToken.NewMethod(1168690568);
	public string opponentsTeam = HeartbeatEvent.FunctionToken.NewMethod(1168690582);
	public bool isPlayerTurnFirst = true;

	/// <summary>
	/// These fields stay -1 unless the loaded table holds a value for them.
	/// </summary>
	public int elapsedTurnNumber = -1;
	public int elapsedPhase = -1;
	/// <summary>
	/// These use the same key tokens that GameData2 uses for deckCount and turnTimer, so one table
	/// read by both classes fills both pairs of fields from the same values.
	/// </summary>
	public int bossStartingPhase = 1;
	public int channelStartingPhase = 1;

	/// <summary>
	/// The hot-seat game: the two players' teams, avatars and names, the decks and map saved at
	/// the end of the last turn, the turn count, and whether that turn was the first player's.
	/// </summary>
	public int team1Id;
	public int team2Id;
	public int team1AvatarId;
	public int team2AvatarId;
	public string storagePlayerName1 = string.Empty;
	public string storagePlayerName2 = string.Empty;
	public Hand SaveDeck1;
	public Hand SaveDeck2;
	public Map CurrentMap;
	public int numberCurrentTurn;
	public bool isFirstPlayer = true;

	/// <summary>
	/// The short names of the first and the second player's teams; empty for an unknown team.
	/// </summary>
	public string ownShortName
	{
		get { return TeamShortName(team1Id); }
	}

	public string opponentsShortName
	{
		get { return TeamShortName(team2Id); }
	}

	/// <summary>
	/// Looks the id up on every call rather than caching it. An id that TeamsConfig does not know
	/// yields an empty string instead of null, so callers can use the result without a null check.
	/// </summary>
	private static string TeamShortName(int teamId)
	{
		TeamConfig team = TeamsConfig.Instance.getTeamById(teamId);
		return team != null ? team.shortName : string.Empty;
	}

	public GameData()
	{}

	public GameData(Hashtable json) : base(json) {}

	/// <summary>
	/// Values under token keys are cast straight from object. An (int), (bool) or (string) unboxing
	/// cast throws InvalidCastException unless the stored value has exactly that type.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690788)))
		{
			myTeam = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168690788)];
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690798)))
		{
			opponentsTeam = (string)json[HeartbeatEvent.FunctionToken.NewMethod(1168690798)];
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690808)))
		{
			enemyIndex = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168690808)];
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690755)))
		{
			isPlayerTurnFirst = (bool)json[HeartbeatEvent.FunctionToken.NewMethod(1168690755)];
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690762)))
		{
			elapsedTurnNumber = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168690762)];
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690773)))
		{
			elapsedPhase = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168690773)];
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690780)))
		{
			bossStartingPhase = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168690780)];
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690727)))
		{
			channelStartingPhase = (int)json[HeartbeatEvent.FunctionToken.NewMethod(1168690727)];
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690734)))
		{
			// The nested table is cast to Hashtable and converted by MiniJsonExtensions.toObject,
			// so the value under this key must be a JSON object.
			myHand = MiniJsonExtensions.toObject<Hand>((Hashtable)json[HeartbeatEvent.FunctionToken.NewMethod(1168690734)]);
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168690745)))
		{
			opponentsHand = MiniJsonExtensions.toObject<Hand>((Hashtable)json[HeartbeatEvent.FunctionToken.NewMethod(1168690745)]);
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675260)))
		{
			map = MiniJsonExtensions.toObject<Map>((Hashtable)json[HeartbeatEvent.FunctionToken.NewMethod(1168675260)]);
		}

		// The hot-seat ints are read through GetInt rather than a direct unboxing cast.
		if (json.Contains("team1Id"))
		{
			team1Id = json.GetInt("team1Id");
		}
		if (json.Contains("team2Id"))
		{
			team2Id = json.GetInt("team2Id");
		}
		if (json.Contains("team1AvatarId"))
		{
			team1AvatarId = json.GetInt("team1AvatarId");
		}
		if (json.Contains("team2AvatarId"))
		{
			team2AvatarId = json.GetInt("team2AvatarId");
		}
		if (json.Contains("storagePlayerName1"))
		{
			storagePlayerName1 = (string)json["storagePlayerName1"];
		}
		if (json.Contains("storagePlayerName2"))
		{
			storagePlayerName2 = (string)json["storagePlayerName2"];
		}
		// Uses an 'is' test instead of Contains. The Hashtable indexer returns null for a missing
		// key, so both a missing key and a non-table value leave the field unchanged instead of
		// failing a cast.
		if (json["SaveDeck1"] is Hashtable)
		{
			SaveDeck1 = MiniJsonExtensions.toObject<Hand>((Hashtable)json["SaveDeck1"]);
		}
		if (json["SaveDeck2"] is Hashtable)
		{
			SaveDeck2 = MiniJsonExtensions.toObject<Hand>((Hashtable)json["SaveDeck2"]);
		}
		if (json["CurrentMap"] is Hashtable)
		{
			CurrentMap = MiniJsonExtensions.toObject<Map>((Hashtable)json["CurrentMap"]);
		}
		if (json.Contains("numberCurrentTurn"))
		{
			numberCurrentTurn = json.GetInt("numberCurrentTurn");
		}
		if (json.Contains("isFirstPlayer"))
		{
			isFirstPlayer = (bool)json["isFirstPlayer"];
		}
	}

	/// <summary>
	/// Null Hand and Map fields are written as null entries. On the way back in, FromJson's 'is
	/// Hashtable' tests skip such entries for SaveDeck1, SaveDeck2 and CurrentMap.
	/// </summary>
	public override void ToJsonObject(Hashtable json)
	{
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690788)] = myTeam;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690798)] = opponentsTeam;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690808)] = enemyIndex;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690755)] = isPlayerTurnFirst;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690762)] = elapsedTurnNumber;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690773)] = elapsedPhase;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690780)] = bossStartingPhase;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690727)] = channelStartingPhase;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690734)] = myHand;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168690745)] = opponentsHand;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168675260)] = map;
		json["team1Id"] = team1Id;
		json["team2Id"] = team2Id;
		json["team1AvatarId"] = team1AvatarId;
		json["team2AvatarId"] = team2AvatarId;
		json["storagePlayerName1"] = storagePlayerName1;
		json["storagePlayerName2"] = storagePlayerName2;
		json["SaveDeck1"] = SaveDeck1;
		json["SaveDeck2"] = SaveDeck2;
		json["CurrentMap"] = CurrentMap;
		json["numberCurrentTurn"] = numberCurrentTurn;
		json["isFirstPlayer"] = isFirstPlayer;
	}
}

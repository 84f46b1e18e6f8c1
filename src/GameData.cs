using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Serializable battle state. Every field is written on save, but on load only the keys present
/// overwrite a field, so a missing key keeps the initializer's default.
/// </summary>
public class GameData : JsonInterface
{
	public int enemyIndex;
	public Hand myHand;
	public Hand opponentsHand;
	public Map map;

	public string myTeam = HeartbeatEvent.FunctionToken.NewMethod(1168690568);
	public string opponentsTeam = HeartbeatEvent.FunctionToken.NewMethod(1168690582);
	public bool isPlayerTurnFirst = true;

	/// <summary>
	/// -1 means no turn or phase has elapsed yet. It stays -1 after a load whose data lacks the
	/// key.
	/// </summary>
	public int elapsedTurnNumber = -1;
	public int elapsedPhase = -1;
	public int bossStartingPhase = 1;
	public int channelStartingPhase = 1;

	public GameData()
	{}

	public GameData(Hashtable json) : base(json) {}

	/// <summary>
	/// Casts are unchecked: a key holding the wrong type, such as a long where an int is expected,
	/// throws an InvalidCastException partway through and leaves the earlier fields already
	/// overwritten.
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
	}

	/// <summary>
	/// Writes every field even when it is null, so a save taken before the hands or map exist
	/// stores null under those keys.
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
	}
}

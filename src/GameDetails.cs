using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Wrapper pairing the game setup with preferences. Absent keys leave the field null.
/// </summary>
public class GameDetails : JsonInterface
{
	public GameSetup gameSetup;
	public PreferencesResponse preferences;

	public GameDetails()
	{}

	public GameDetails(Hashtable json) : base(json) {}

	public override void FromJson(Hashtable json)
	{
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168699618)))
		{
			gameSetup = MiniJsonExtensions.toObject<GameSetup>((Hashtable)json[HeartbeatEvent.FunctionToken.NewMethod(1168699618)]);
		}
		
		if (json.Contains(HeartbeatEvent.FunctionToken.NewMethod(1168675225)))
		{
			preferences = MiniJsonExtensions.toObject<PreferencesResponse>((Hashtable)json[HeartbeatEvent.FunctionToken.NewMethod(1168675225)]);
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699618)] = gameSetup;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168675225)] = preferences;
	}
}

using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// Wrapper pairing the game setup with preferences, the opponent's profile and the game's place
/// and type. Absent keys leave the setup and preferences null, the other two blank.
/// </summary>
public class GameDetails : JsonInterface
{
	/// <summary>
	/// The opponent as the game's details name it: name, avatar, team colour and rating.
	/// </summary>
	public class Profile : JsonInterface
	{
		public string _Name = string.Empty;
		public int AvatarUID;
		public int TeamUID;
		public int CurrentElo;

		public override void FromJson(Hashtable json)
		{
			if (json.Contains("_Name"))
			{
				_Name = (string)json["_Name"];
			}
			if (json.Contains("AvatarUID"))
			{
				AvatarUID = json.GetInt("AvatarUID");
			}
			if (json.Contains("TeamUID"))
			{
				TeamUID = json.GetInt("TeamUID");
			}
			if (json.Contains("CurrentElo"))
			{
				CurrentElo = json.GetInt("CurrentElo");
			}
		}

		public override void ToJsonObject(Hashtable json)
		{
			json["_Name"] = _Name;
			json["AvatarUID"] = AvatarUID;
			json["TeamUID"] = TeamUID;
			json["CurrentElo"] = CurrentElo;
		}
	}

	/// <summary>
	/// Where the game is played and its type, as the status bar shows them.
	/// </summary>
	public class SyncData : JsonInterface
	{
		public int Location;
		public int GameType;

		public override void FromJson(Hashtable json)
		{
			if (json.Contains("Location"))
			{
				Location = json.GetInt("Location");
			}
			if (json.Contains("GameType"))
			{
				GameType = json.GetInt("GameType");
			}
		}

		public override void ToJsonObject(Hashtable json)
		{
			json["Location"] = Location;
			json["GameType"] = GameType;
		}
	}

	public GameSetup gameSetup;
	public PreferencesResponse preferences;
	public Profile OpponentProfile = new Profile();
	public SyncData Sync = new SyncData();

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

		if (json["OpponentProfile"] is Hashtable)
		{
			OpponentProfile = MiniJsonExtensions.toObject<Profile>((Hashtable)json["OpponentProfile"]);
		}

		if (json["Sync"] is Hashtable)
		{
			Sync = MiniJsonExtensions.toObject<SyncData>((Hashtable)json["Sync"]);
		}
	}

	public override void ToJsonObject(Hashtable json)
	{
		json[HeartbeatEvent.FunctionToken.NewMethod(1168699618)] = gameSetup;
		json[HeartbeatEvent.FunctionToken.NewMethod(1168675225)] = preferences;
		json["OpponentProfile"] = OpponentProfile;
		json["Sync"] = Sync;
	}
}

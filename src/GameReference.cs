using System;

/// <summary>
/// One game session as read from server JSON. Most opponent getters read through DataJSON, so they
/// throw if "GameDetails" was missing.
/// </summary>
public class GameReference : JsonInterface, IComparable<GameReference>
{
    public const int STATE_0 = 0;
    public const int STATE_1 = 1;
    public const int STATE_2 = 2;
    public const int STATE_3 = 3;
    public const int STATE_4 = 4;
    public const int STATE_5 = 5;
    public const int STATE_6 = 6;
    public const int STATE_7 = 7;
    public const int STATE_8 = 8;

    private int _id;
    private int _idModded;

    #region gameplay type
    public int PlayerUserUID;

    public int OpponentUID;

    public DateTime ts_created;

    private int _ts_server;

    public DateTime ts_server;

    public string Name;

    public int Result;

    public GameDetails DataJSON;

    public int BattlesWithThisOpponent;

    public int OpponentAvatarUID;
    #endregion

    private int Player;

    public bool Dirty;

    public BlitzTimers Timers;

    public int BlitzOnArena;

    public int BlitzSearchOpponentFromPID;

    public int DifficultyOnPlayer;

    public string Info;

    public bool IsRanked;

    public bool IsChallenge;

    public bool IsHidden;

    /// <summary>True for a real-time (blitz) game.</summary>
    public bool blitz;

    /// <summary>True while the server lets the player take back the turn.</summary>
    public bool canUndo;

    /// <summary>The id of the player whose move it is.</summary>
    public int currentPlayerId;

    /// <summary>True when the team ids name units, whose teams give the decks.</summary>
    public bool useUnitTeams;

    /// <summary>
    /// The game's state as the lobby sorts it (NetworkController.OnGamesList): 0, 1 and 4 waiting,
    /// 2 and 3 being played (3 the player's turn), 5 to 8 ended (5 won, 6 lost).
    /// </summary>
    public int state;

    /// <summary>The type of game (GameTypeIndicator shows it).</summary>
    public int type;

    /// <summary>The player's team and the opponent's (team config ids; 0 while not chosen).</summary>
    public int team;
    public int opponentTeam;

    /// <summary>The UID of the opponent's team colour; 0 for the default colour.</summary>
    public int OpponentTeamColor;

    /// <summary>The opponent's profile as the game's details carry it; null when they carry none.</summary>
    public PreferencesResponse OpponentPreferences
    {
        get { return DataJSON != null ? DataJSON.preferences : null; }
    }

    public GameReference() { }

    public GameReference(System.Collections.Hashtable jsonObject) : base(jsonObject) { }

    #region sort interface

    /// <summary>
    /// Two references are equal when Id and Result match, even if their timestamps differ.
    /// Otherwise they sort by raw server timestamp, then Id, then Result.
    /// </summary>
    public int CompareTo(GameReference other)
    {
        if (other == null) return 1;
        if (Id == other.Id && Result == other.Result)
            return 0;
        if (_ts_server != other._ts_server)
            return _ts_server.CompareTo(other._ts_server);
        if (Id != other.Id)
            return Id.CompareTo(other.Id);
        return Result.CompareTo(other.Result);
    }
    #endregion

    public int Ts_created
    {
        // The setter only converts the raw seconds value to a DateTime. The raw value is not kept.
        set { ts_created = value.UnixTimeToLocalDateTime(); }
    }

    public int Ts_server
    {
        set
        {
            // The raw integer is kept because CompareTo orders by it rather than by the DateTime.
            _ts_server = value;
            ts_server = value.UnixTimeToLocalDateTime();
        }
    }

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int IdModded
    {
        get
        {
            // The local id is reported only while the server Id is positive; until then the getter
            // returns 0.
            if (_id > 0)
                return _idModded;
            return 0;
        }
        set { _idModded = value; }
    }

    /// <summary>
    /// True when the "GamePlayer" value read from the server is greater than zero.
    /// </summary>
    public bool WarVertual { get { return Player > 0; } }

    #region status bar
    public int Location
    {
        get
        {
            return DataJSON.Sync.Location;
        }
    }

    public int GameType
    {
        get
        {
            return DataJSON.Sync.GameType;
        }
    }
    #endregion

    #region opponent getter

    /// <summary>
    /// A game just set up has no details yet; its opponent's name is the one the setup answer gave.
    /// </summary>
    public string OpponentName
    {
        get
        {
            return DataJSON != null ? DataJSON.OpponentProfile._Name : _opponentName;
        }
        set { _opponentName = value; }
    }

    public int AvatarUID
    {
        get
        {
            return DataJSON.OpponentProfile.AvatarUID;
        }
    }

    public int OpponentTeamUID
    {
        get
        {
            return DataJSON.OpponentProfile.TeamUID;
        }
    }

    public int OpponentElo
    {
        get
        {
            return DataJSON.OpponentProfile.CurrentElo;
        }
    }
    #endregion

    #region Json methods
    /// <summary>
    /// Only keys that are present are applied, so missing keys keep their earlier values. The
    /// direct casts throw if the server sends a different type.
    /// </summary>
    public override void FromJson(System.Collections.Hashtable jsonObject)
    {
        if (jsonObject.Contains("GameProfileUID"))
            PlayerUserUID = (int)jsonObject["GameProfileUID"];
        if (jsonObject.Contains("OpponentUserUID"))
            OpponentUID = (int)jsonObject["OpponentUserUID"];
        if (jsonObject.Contains("ts_created"))
            Ts_created = (int)jsonObject["ts_created"];
        if (jsonObject.Contains("ts_server"))
            Ts_server = (int)jsonObject["ts_server"];
        if (jsonObject.Contains("Name"))
            Name = (string)jsonObject["Name"];
        if (jsonObject.Contains("Result"))
            Result = (int)jsonObject["Result"];
        if (jsonObject.Contains("GameDetails"))
            DataJSON = MiniJsonExtensions.toObject<GameDetails>((System.Collections.Hashtable)jsonObject["GameDetails"]);
        if (jsonObject.Contains("BattlesWithThisOpponent"))
            BattlesWithThisOpponent = (int)jsonObject["BattlesWithThisOpponent"];
        if (jsonObject.Contains("OpponentAvatar"))
            OpponentAvatarUID = (int)jsonObject["OpponentAvatar"];
        if (jsonObject.Contains("IdGame"))
            Id = (int)jsonObject["IdGame"];
        if (jsonObject.Contains("LocalId"))
            IdModded = (int)jsonObject["LocalId"];
        if (jsonObject.Contains("GamePlayer"))
            Player = (int)jsonObject["GamePlayer"];
        // The server sends these flags as integers, and only 1 counts as true.
        if (jsonObject.Contains("IsDirty"))
            Dirty = (int)jsonObject["IsDirty"] == 1;
        if (jsonObject.Contains("Timer"))
            Timers = MiniJsonExtensions.toObject<BlitzTimers>((System.Collections.Hashtable)jsonObject["Timer"]);
        if (jsonObject.Contains("BlitzOnArena"))
            BlitzOnArena = (int)jsonObject["BlitzOnArena"];
        if (jsonObject.Contains("BlitzSearchOpponentFromPID"))
            BlitzSearchOpponentFromPID = (int)jsonObject["BlitzSearchOpponentFromPID"];
        if (jsonObject.Contains("IsRanked"))
            IsRanked = (int)jsonObject["IsRanked"] == 1;
        if (jsonObject.Contains("IsChallenge"))
            IsChallenge = (int)jsonObject["IsChallenge"] == 1;
        if (jsonObject.Contains("blitz"))
            blitz = (bool)jsonObject["blitz"];
        if (jsonObject.Contains("canUndo"))
            canUndo = (bool)jsonObject["canUndo"];
        if (jsonObject.Contains("currentPlayerId"))
            currentPlayerId = jsonObject.GetInt("currentPlayerId");
        if (jsonObject.Contains("useUnitTeams"))
            useUnitTeams = (bool)jsonObject["useUnitTeams"];
        if (jsonObject.Contains("unseen"))
            unseen = jsonObject.GetInt("unseen") == 1;
        if (jsonObject.Contains("isNew"))
            isNew = jsonObject.GetInt("isNew") == 1;
        if (jsonObject.Contains("turnTime"))
            turnTime = jsonObject.GetInt("turnTime");
        if (jsonObject.Contains("turnNumber"))
            turnNumber = jsonObject.GetInt("turnNumber");
        if (jsonObject.Contains("myIndex"))
            myIndex = jsonObject.GetInt("myIndex");
        if (jsonObject.Contains("missionId"))
            missionId = jsonObject.GetInt("missionId");
        if (jsonObject.Contains("requesterMissionParam"))
            requesterMissionParam = jsonObject.GetInt("requesterMissionParam");
        if (jsonObject.Contains("opponentMissionParam"))
            opponentMissionParam = jsonObject.GetInt("opponentMissionParam");
        if (jsonObject.Contains("userpref"))
            userpref = jsonObject.GetInt("userpref");
        if (jsonObject.Contains("state"))
            state = jsonObject.GetInt("state");
        if (jsonObject.Contains("type"))
            type = jsonObject.GetInt("type");
        if (jsonObject.Contains("team"))
            team = jsonObject.GetInt("team");
        if (jsonObject.Contains("opponentTeam"))
            opponentTeam = jsonObject.GetInt("opponentTeam");
        if (jsonObject.Contains("OpponentTeamColor"))
            OpponentTeamColor = jsonObject.GetInt("OpponentTeamColor");
        if (jsonObject.Contains("matchState"))
            matchState = jsonObject.GetInt("matchState");
        if (jsonObject.Contains("playerNew"))
            playerNew = jsonObject.GetInt("playerNew");
        if (jsonObject.Contains("playerUpdate"))
            playerUpdate = MiniJsonExtensions.toObject<BlitzPlayerUpdate>((System.Collections.Hashtable)jsonObject["playerUpdate"]);
        if (jsonObject.Contains("creator_uid"))
            creator_uid = jsonObject.GetInt("creator_uid");
        if (jsonObject.Contains("path"))
            path = jsonObject.GetString("path");
        if (jsonObject.Contains("isMapGenerate"))
            isMapGenerate = (bool)jsonObject["isMapGenerate"];
    }
    #endregion

    #region lobby list
    private string _opponentName;

    /// <summary>A finished game the player has not looked at yet.</summary>
    public bool unseen;

    /// <summary>A challenge not yet answered.</summary>
    public bool isNew;

    /// <summary>Seconds a turn may take.</summary>
    public int turnTime;

    /// <summary>The lobby mode the player chose, sent back with a blitz challenge.</summary>
    public int userpref;

    /// <summary>The error number and message of the setup answer this game came from.</summary>
    public int errorCode;
    public string errorMessage;

    /// <summary>The id of the player who last opened the game on this device.</summary>
    public int lastRequest;

    /// <summary>The number of turns played so far.</summary>
    public int turnNumber;

    /// <summary>The player's side in the game: 1 the host, else the guest.</summary>
    public int myIndex;

    /// <summary>
    /// The co-op mission (SceneLoader: 5 gather, 6 kill) and the team ids the requester's and the
    /// opponent's sides play it with.
    /// </summary>
    public int missionId;
    public int requesterMissionParam;
    public int opponentMissionParam;
    #endregion

    #region blitz match
    /// <summary>The real-time match's state: 1 once the match is made and can start.</summary>
    public int matchState;

    /// <summary>
    /// The opponent's part: 0 none known yet, 1 waiting on the player's own request, 2 a challenge
    /// to answer.
    /// </summary>
    public int playerNew;

    /// <summary>The player's last session update; session state 0 while the session has not started.</summary>
    public BlitzPlayerUpdate playerUpdate = new BlitzPlayerUpdate();

    /// <summary>The UID of the match's creator, and the match's server path (shown for testing).</summary>
    public int creator_uid;
    public string path;
    #endregion

    /// <summary>The game is played on a generated map rather than a designed one (the camera starts closer).</summary>
    public bool isMapGenerate;
}

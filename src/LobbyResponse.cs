/*
 * Holds a lobby server reply read from a Hashtable. FromJson first lets CommonResponse read its
 * own fields, then copies each known key into a field. A field whose key is absent keeps its
 * previous or default value. Integer flags such as ranked, freeToPlay, showDeck and teamReset
 * become booleans by comparing with 1. Status is stored through the write-only Status property, so
 * IsClosed is true only for status 0. The same object carries both the game list and the fields of
 * a single newly set-up game.
 */
using UnityEngine;
using System.Collections;

public class LobbyResponse : CommonResponse {

    /// <summary>
    /// Starts as an empty array, so a reply without a games key yields zero games rather than null.
    /// </summary>
    public GameReference[] games = new GameReference[0];
    /// <summary>
    /// Filled from unseenGames; unseenAchievements replaces it only while it is still 0. For
    /// example, unseenGames 0 and unseenAchievements 3 give 3.
    /// </summary>
    public int Place;
    private bool visualize;
    public int state;
    public int countyourturn;
    public GameDetails Details;
    public int lastupdate;
    public int TimeLeft;
    public bool IsFriendly;
    public bool IsRanked = false;
    public bool IsLocked;
    public BlitzTimers Timers;
    public bool IsActive = true;

    /// <summary>
    /// True when games holds the whole list; false when it holds only what changed since the
    /// "updated" time sent.
    /// </summary>
    public bool updated;

    // A game just set up: its challenge id comes as playerTurn.
    public int playerTurn;
    public string opponentName;
    public int gameType;
    public int opponentId;
    public bool isNew;
    public int created;
    public int team;
    public int opponentTeam;
    public int turnTime;
    public bool blitz;

    public LobbyResponse() : base() { }

    public LobbyResponse(System.Collections.Hashtable hash) : base(hash) { }

    /// <summary>
    /// Write-only. Status 0 sets the private flag that IsClosed returns, and any other value clears
    /// it.
    /// </summary>
    public int Status
    {
        set
        {
            this.visualize = (value == 0);
        }
    }

    public bool IsClosed
    {
        get
        {
            return visualize;
        }
    }

    public override void FromJson(System.Collections.Hashtable hash)
    {
        base.FromJson(hash);

        if (hash.Contains("games"))
        {
            // Each (int) cast in this method unboxes, so a value stored in the Hashtable as
            // another numeric type, such as long or double, throws InvalidCastException.
            this.games = ( (System.Collections.ArrayList)hash["games"] ).toArray<GameReference>();
        }
        if (hash.Contains("updated"))
        {
            this.updated = (int)hash["updated"] == 1;
        }
        if (hash.Contains("unseenGames"))
        {
            this.Place = (int)hash["unseenGames"];
        }
        if (hash.Contains("unseenAchievements") && Place == 0)
        {
            this.Place = (int)hash["unseenAchievements"];
        }
        if (hash.Contains("status"))
        {
            this.Status = (int)hash["status"];
        }

        if (hash.Contains("state"))
        {
            this.state = (int)hash["state"];
        }
        if (hash.Contains("countyourturn"))
        {
            this.countyourturn = (int)hash["countyourturn"];
        }
        if (hash.Contains("game"))
        {
            this.Details = new GameDetails((Hashtable)hash["game"]);
        }
        if (hash.Contains("lastupdate"))
        {
            this.lastupdate = (int)hash["lastupdate"];
        }
        if (hash.Contains("matchedTo"))
        {
            this.TimeLeft = (int)hash["matchedTo"];
        }

        if (hash.Contains("freeToPlay"))
        {
            this.IsFriendly = (int)hash["freeToPlay"] == 1;
        }
        if (hash.Contains("timersList"))
        {
            this.Timers = ((System.Collections.Hashtable)hash["timersList"]).toObject<BlitzTimers>();
        }
        if (hash.Contains("ranked"))
        {
            this.IsRanked = (int)hash["ranked"] == 1;
        }
        if (hash.Contains("showDeck"))
        {
            this.IsActive = (int)hash["showDeck"] == 1;
        }
        if (hash.Contains("teamReset"))
        {
            this.IsLocked = (int)hash["teamReset"] == 1;
        }

        if (hash.Contains("playerTurn"))
        {
            this.playerTurn = (int)hash["playerTurn"];
        }
        if (hash.Contains("opponentName"))
        {
            this.opponentName = (string)hash["opponentName"];
        }
        if (hash.Contains("gameType"))
        {
            this.gameType = (int)hash["gameType"];
        }
        if (hash.Contains("opponentId"))
        {
            this.opponentId = (int)hash["opponentId"];
        }
        if (hash.Contains("isNew"))
        {
            this.isNew = (int)hash["isNew"] == 1;
        }
        if (hash.Contains("created"))
        {
            this.created = (int)hash["created"];
        }
        if (hash.Contains("team"))
        {
            this.team = (int)hash["team"];
        }
        if (hash.Contains("opponentTeam"))
        {
            this.opponentTeam = (int)hash["opponentTeam"];
        }
        if (hash.Contains("turnTime"))
        {
            this.turnTime = (int)hash["turnTime"];
        }
        if (hash.Contains("blitz"))
        {
            // blitz is unboxed as a bool, unlike the other flags here, which are read as 0/1 ints.
            this.blitz = (bool)hash["blitz"];
        }

    }
}

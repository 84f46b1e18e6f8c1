using UnityEngine;
using System.Collections;

/// <summary>
/// Lobby server reply. Each field is set only when its key is present; otherwise it keeps its
/// default: IsActive true, IsRanked false, others zero or null.
/// </summary>
public class LobbyResponse : CommonResponse {

    public GameReference[] Games;
    public int Place;
    private bool visualize;
    public int State;
    public int TotalGames;
    public GameDetails Details;
    public int UpdatedTime;
    public int TimeLeft;
    public bool IsFriendly;
    public bool IsRanked = false;
    public bool IsLocked;
    public BlitzTimers Timers;
    public bool IsActive = true;

    public LobbyResponse() : base() { }

    public LobbyResponse(System.Collections.Hashtable hash) : base(hash) { }

    /// <summary>
    /// Write-only. A status of 0 makes IsClosed true, and any other value makes it false.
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

        if (hash.Contains("deck"))
        {
            // The (int) and container casts here unbox or convert directly, so a value stored
            // under another type throws InvalidCastException.
            this.Games = ( (System.Collections.ArrayList)hash["deck"] ).toArray<GameReference>();
        }
        if (hash.Contains("unseenGames"))
        {
            this.Place = (int)hash["unseenGames"];
        }
        // unseenAchievements is used only when unseenGames was absent or 0. This relies on running
        // after the unseenGames check.
        if (hash.Contains("unseenAchievements") && Place == 0)
        {
            this.Place = (int)hash["unseenAchievements"];
        }
        if (hash.Contains("status"))
        {
            this.Status = (int)hash["status"];
        }

        if (hash.Contains("gamestate"))
        {
            this.State = (int)hash["gamestate"];
        }
        if (hash.Contains("defaultAvatarId"))
        {
            this.TotalGames = (int)hash["defaultAvatarId"];
        }
        if (hash.Contains("game"))
        {
            this.Details = new GameDetails((Hashtable)hash["game"]);
        }
        if (hash.Contains("activityCountAmount"))
        {
            this.UpdatedTime = (int)hash["activityCountAmount"];
        }
        if (hash.Contains("matchedTo"))
        {
            this.TimeLeft = (int)hash["matchedTo"];
        }

        if (hash.Contains("freeToPlay"))
        {
            // Flags arrive as numbers, and only exactly 1 counts as true.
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

    }
}

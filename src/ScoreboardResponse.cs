/*
 * Reads a scoreboard reply from a parsed JSON hashtable: base fields first, then the user's own
 * entry and the list of entries.
 */
using System.Collections;

public class ScoreboardResponse : CommonResponse
{
    public UserScoreboard myScore;
    public UserScoreboard[] users;

    public override void FromJson(Hashtable item)
    {
        base.FromJson(item);
        // Each key is optional; a missing one leaves its field as it was.
        if (item.Contains("UserScore"))
        {
            myScore = (UserScoreboard)((Hashtable)item["UserScore"]).toObject<UserScoreboard>();
        }
        if (item.Contains("Scoreboard"))
        {
            users = (UserScoreboard[])((ArrayList)item["Scoreboard"]).toArray<UserScoreboard>();
        }
    }
}

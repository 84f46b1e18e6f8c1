using System.Collections;

/// <summary>
/// Both fields stay null when the reply lacks them.
/// </summary>
public class ScoreboardResponse : CommonResponse
{
    public UserScoreboard userScore;
    public UserScoreboard[] scoreboard;

    public override void FromJson(Hashtable item)
    {
        base.FromJson(item);
        if (item.Contains("UserScore"))
        {
            userScore = (UserScoreboard)((Hashtable)item["UserScore"]).toObject<UserScoreboard>();
        }
        if (item.Contains("Scoreboard"))
        {
            scoreboard = (UserScoreboard[])((ArrayList)item["Scoreboard"]).toArray<UserScoreboard>();
        }
    }
}

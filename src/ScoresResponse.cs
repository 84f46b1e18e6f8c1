/*
 * Reads a score-list reply from a parsed JSON hashtable: base fields first, then the user's
 * ranking and the "Scorelist" array.
 */
using System.Collections;

public class ScoresResponse : CommonResponse
{
    public UserRankings userScore;
    public UserRankings[] Scorelist;

    public override void FromJson(Hashtable item)
    {
        base.FromJson(item);
        if (item.Contains("UserScore"))
        {
            userScore = (UserRankings)((Hashtable)item["UserScore"]).toObject<UserRankings>();
        }
        // Each key is optional; a missing one leaves its field as it was.
        if (item.Contains("Scorelist"))
        {
            Scorelist = (UserRankings[])((ArrayList)item["Scorelist"]).toArray<UserRankings>();
        }
    }
}

/*
 * Holds a rating change read from a parsed JSON table: before, change and after values plus a win
 * flag. An absent key keeps that field's current value, and nothing is written back.
 */
using System.Collections;

public class RewardElo : JsonInterface
{
    public int before;
    public int by;
    public int after;
    public bool win = true;

    public RewardElo()
    {
    }

    public RewardElo(Hashtable reward)
        : base(reward)
    {
    }

    public override void FromJson(Hashtable data)
    {
        if (data.Contains("before"))
            this.before = (int) data["before"];

        if (data.Contains("by"))
            this.by = (int) data["by"];

        if (data.Contains("after"))
            this.after = (int) data["after"];

        if (data.Contains("rank_up"))
            this.win = (int) data["rank_up"] == 1;
    }

    public override void ToJsonObject(Hashtable data)
    {
    }
}

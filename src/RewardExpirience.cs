/*
 * Reads an experience change and a list of level-up entries from a parsed JSON table, then turns
 * that list into Level records. FromJson fills the fields, and GetLevelRewards builds one Level
 * per entry, numbering them upward from the after value.
 */
using System.Collections;
using System.Collections.Generic;

public class RewardExpirience : JsonInterface
{
    public int before;
    public int by;
    public int after;
    public ArrayList level_ups;

    public RewardExpirience()
    {
    }

    public RewardExpirience(Hashtable reward)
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

        if (data.Contains("level_ups"))
            this.level_ups = data["level_ups"] as ArrayList;
    }

    public override void ToJsonObject(Hashtable data)
    {
    }

    public List<Level> GetLevelRewards()
    {
        int index = 0;
        BetterList<Level> betterList = new BetterList<Level>();
        ArrayList levelUps = this.level_ups;

        if (levelUps != null)
        {
            // Each entry must be a boxed int, or the foreach cast throws.
            foreach (int num in levelUps)
            {
                betterList.Add(new Level()
                {
                    before = this.after + index,
                    level_up = num
                });

                ++index;
            }
        }

        Level[] levels = betterList.ToArray();

        return new List<Level>((IEnumerable<Level>) (levels ?? new Level[0]));
    }
}

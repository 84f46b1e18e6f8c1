/*
 * Reads a gold amount from a parsed JSON table's "balance" key; nothing is written back.
 */
using System.Collections;

public class RewardBalance : JsonInterface
{
    public int Gold;

    public RewardBalance()
    {
    }

    public RewardBalance(Hashtable reward)
        : base(reward)
    {
    }

    public override void FromJson(Hashtable data)
    {
        if (data.Contains("balance"))
            this.Gold = (int) data["balance"];
    }

    public override void ToJsonObject(Hashtable data)
    {
    }
}

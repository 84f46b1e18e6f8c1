/*
 * Parses a rank reply, putting the threshold list into Ranks and the player's rank into rank. If a
 * key is absent, its field is left unchanged.
 */
using System.Collections;
using UnityEngine;

public class RanksResponse : CommonResponse
{
    public int[] Ranks;
    public int rank;

	public override void FromJson(System.Collections.Hashtable data)
	{
        base.FromJson(data);
        if (data.Contains("ranks"))
        {
            Ranks = ((System.Collections.ArrayList)data["ranks"]).asArray<int>();
        }
        if (data.Contains("rank"))
        {
            rank = (int) data["rank"];
        }
    }
}

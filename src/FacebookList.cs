/*
 * Holds the data array of a Facebook JSON object as FacebookFriendInfo items and writes it back
 * under the same key; a missing key leaves data unchanged.
 */
using System.Collections;

public class FacebookList : JsonInterface
{
	public FacebookFriendInfo[] data;

	public FacebookList() : base() { }

	public FacebookList(Hashtable hash) : base(hash) { }

	public override void FromJson(Hashtable hash)
	{
		if (hash.Contains("data"))
		{
			data = ((ArrayList)hash["data"]).toArray<FacebookFriendInfo>();
		}
	}

	public override void ToJsonObject(Hashtable hash)
	{
		hash["data"] = data;
	}
}

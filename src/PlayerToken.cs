/*
 * Reads a player token's instance id and start count from a parsed JSON table; nothing is written
 * back out.
 */
using System;
using System.Collections;

public class PlayerToken : JsonInterface
{
	public string InstanceId;
	public int startCount;
	
	public PlayerToken(){}
	
	public PlayerToken(System.Collections.Hashtable dictionary) : base(dictionary) {}
	
	/// <summary>
	/// A missing key leaves InstanceId null and startCount zero.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if (json.Contains ("uniqueIdentifier")) {
			InstanceId = (string)json["uniqueIdentifier"];
		}
		if (json.Contains ("startCount")) {
			// The unboxing cast needs a boxed int; any other numeric type throws.
			startCount = (int)json["startCount"];
		}
		
	}
	
	public override void ToJsonObject(Hashtable json)
	{
		
	}
}

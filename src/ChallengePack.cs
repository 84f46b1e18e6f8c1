using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A pack of challenges loaded from JSON. Keys that are absent keep their defaults: empty share
/// texts and tutorial key, a null name key and image link, and zero for UID and order.
/// </summary>
public class ChallengePack : JsonInterface 
{
	public List<Challenge> challenges = new List<Challenge>();
	
	public string shareTextFacebook = string.Empty;
	public string shareTextGoogle = string.Empty;
	public string shareTextTwitter = string.Empty;
	public string shareTextEmail = string.Empty;
	
	public string tutorialKey = string.Empty;
	
	public int challengePackUID;
	
	public string imageLink;
	public int order;
	
	public string nameKey ;

	public override void FromJson (Hashtable data)
	{
		if(data.Contains("challenges")) 
		{
			// When the key is present the challenge list is replaced, not merged.
			challenges = ((ArrayList)data["challenges"]).toList<Challenge>();
		}
		if(data.Contains("nameKey")) 
		{
			nameKey = (string)data["nameKey"];
		}
		if(data.Contains("challengePackUID")) 
		{
			// Direct casts require the JSON numbers to be boxed ints; any other numeric type
			// throws InvalidCastException.
			challengePackUID = (int)data["challengePackUID"];
		}
		if(data.Contains("imageLink")) 
		{
			imageLink = (string)data["imageLink"];
		}
		if(data.Contains("shareTextFacebook")) 
		{
			shareTextFacebook = 	(string)data["shareTextFacebook"];
		}
		if(data.Contains("shareTextGoogle")) 
		{
			shareTextGoogle = 	(string)data["shareTextGoogle"];
		}
		if(data.Contains("shareTextTwitter")) 
		{
			shareTextTwitter = 	(string)data["shareTextTwitter"];
		}
		if(data.Contains("shareTextEmail")) 
		{
			shareTextEmail = 	(string)data["shareTextEmail"];
		}
		if(data.Contains("tutorialKey")) 
		{
			tutorialKey = 	(string)data["tutorialKey"];
		}
		
		if(data.Contains("order")) 
		{
			order = 	(int)data["order"];
		}
	}
	
	public override void ToJsonObject (Hashtable data)
	{
		data["challenges"] = challenges;
		data["nameKey"] = nameKey;
		data["challengePackUID"] = challengePackUID;
		data["imageLink"] = imageLink;
		data["shareTextFacebook"] = shareTextFacebook;
		data["shareTextGoogle"] = shareTextGoogle;
		data["shareTextTwitter"] = shareTextTwitter;
		data["shareTextEmail"] = shareTextEmail;
		data["tutorialKey"] = tutorialKey;
		data["order"] = order;
	}

}

/*
 * Holds one challenge pack as read from and written to a Hashtable: its challenges, share texts,
 * tutorial key, order and the look of its map. FromJson sets only the keys that are present, so
 * absent keys keep their current field values. ToJsonObject writes every field back.
 */
using System.Collections;
using System.Collections.Generic;

public class ChallengePack : JsonInterface 
{
	public List<Challenge> challenges = new List<Challenge>();
	
	/// <summary>
	/// The share texts and tutorialKey start empty, so a pack whose data lacks them still has
	/// non-null strings; the map fields below start as null.
	/// </summary>
	public string shareTextFacebook = string.Empty;
	public string shareTextGoogle = string.Empty;
	public string shareTextTwitter = string.Empty;
	public string shareTextEmail = string.Empty;
	
	public string tutorialKey = string.Empty;
	
	public int challengePackUID;
	
	public string imageLink;
	public int order;
	
	public string nameKey ;

	// The team whose pack this is (its uid is 10000 + teamIndex), the scene its missions are played
	// in, and the Resources paths and sprite names of its map: backgrounds (background0,
	// background1 …), picture, mentor, flag and star backs.
	public int teamIndex;
	public string folder;
	public string background;
	public string backgroundTexture;
	public string mentorAvatar;
	public string flagSpriteName;
	public string backSpriteName;

	// Localisation keys of the texts a mission without its own shows.
	public string challengeDefaultText;
	public string challengeDetailedText;

	public override void FromJson (Hashtable data)
	{
		if(data.Contains("challenges")) 
		{
			// The array is converted element by element with toList, which replaces the whole
			// list.
			challenges = ((ArrayList)data["challenges"]).toList<Challenge>();
		}
		if(data.Contains("nameKey")) 
		{
			nameKey = (string)data["nameKey"];
		}
		if(data.Contains("challengePackUID")) 
		{
			// Numeric values must be boxed ints, because the unboxing cast throws
			// InvalidCastException for a long or double; the string casts throw for any non-string
			// value other than null.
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
		if(data.Contains("teamIndex")) 
		{
			teamIndex = (int)data["teamIndex"];
		}
		if(data.Contains("folder")) 
		{
			folder = (string)data["folder"];
		}
		if(data.Contains("background")) 
		{
			background = (string)data["background"];
		}
		if(data.Contains("backgroundTexture")) 
		{
			backgroundTexture = (string)data["backgroundTexture"];
		}
		if(data.Contains("mentorAvatar")) 
		{
			mentorAvatar = (string)data["mentorAvatar"];
		}
		if(data.Contains("flagSpriteName")) 
		{
			flagSpriteName = (string)data["flagSpriteName"];
		}
		if(data.Contains("backSpriteName")) 
		{
			backSpriteName = (string)data["backSpriteName"];
		}
		if(data.Contains("challengeDefaultText")) 
		{
			challengeDefaultText = (string)data["challengeDefaultText"];
		}
		if(data.Contains("challengeDetailedText")) 
		{
			challengeDetailedText = (string)data["challengeDetailedText"];
		}
	}
	
	public override void ToJsonObject (Hashtable data)
	{
		// Every key is written, nulls included, and challenges is stored as the List itself.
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
		data["teamIndex"] = teamIndex;
		data["folder"] = folder;
		data["background"] = background;
		data["backgroundTexture"] = backgroundTexture;
		data["mentorAvatar"] = mentorAvatar;
		data["flagSpriteName"] = flagSpriteName;
		data["backSpriteName"] = backSpriteName;
		data["challengeDefaultText"] = challengeDefaultText;
		data["challengeDetailedText"] = challengeDetailedText;
	}

}

using System.Collections;
using System;

/// <summary>
/// Reply about what awaits the player: games on their turn, friend requests, news and notifications,
/// and a blitz challenge in progress. Any key missing from the JSON leaves its field at its default
/// value.
/// </summary>
public class UserPendingResponse: CommonResponse {
	
	public int countyourturn;
	public int countyourfriendrequests;
    public GameReference currentChallenge;
	public ArrayList notifycations;
	public int news;
	
	
	public override void FromJson(Hashtable jsonObject) {
		base.FromJson(jsonObject);
		// The direct casts require the JSON values to be boxed ints. Any other numeric type throws
		// an InvalidCastException.
		if (jsonObject.Contains("countyourturn"))
			countyourturn = (int)jsonObject["countyourturn"];
		
		if (jsonObject.Contains("countyourfriendrequests"))
			countyourfriendrequests = (int)jsonObject["countyourfriendrequests"];
		
		if (jsonObject.Contains("currentChallenge"))
			currentChallenge = MiniJsonExtensions.toObject<GameReference>(jsonObject ["currentChallenge"] as Hashtable);
		
		if (jsonObject.Contains("news"))
			news = (int)jsonObject["news"];
		
		if (jsonObject.Contains("notifycations"))
			notifycations = (ArrayList)jsonObject["notifycations"];		
	}
}

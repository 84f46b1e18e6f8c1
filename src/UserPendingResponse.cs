using System.Collections;
using System;

/// <summary>
/// Reply about matchmaking progress. Any key missing from the JSON leaves its field at its default
/// value.
/// </summary>
public class UserPendingResponse: CommonResponse {
	
	public int cnt;
	public int pendingProgress;
    public GameReference game;
	public ArrayList quests;
	public int waitingTime;
	
	
	public override void FromJson(Hashtable jsonObject) {
		base.FromJson(jsonObject);
		// The direct casts require the JSON values to be boxed ints. Any other numeric type throws
		// an InvalidCastException.
		if (jsonObject.Contains("cnt"))
			cnt = (int)jsonObject["cnt"];
		
		if (jsonObject.Contains("pendingProgress"))
			pendingProgress = (int)jsonObject["pendingProgress"];
		
		if (jsonObject.Contains("game"))
			game = MiniJsonExtensions.toObject<GameReference>(jsonObject ["game"] as Hashtable);
		
		if (jsonObject.Contains("waitingTime"))
			waitingTime = (int)jsonObject["waitingTime"];
		
		if (jsonObject.Contains("quests"))
			quests = (ArrayList)jsonObject["quests"];		
	}
}

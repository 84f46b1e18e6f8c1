using UnityEngine;

/// <summary>
/// One level-up of a match (RewardExpirience.GetLevelRewards): before counts up from the
/// reward's value, level_up is the entry the server listed.
/// </summary>
public class Level {
	public int before;
	public int level_up;
	
	public Level(){
	}
}

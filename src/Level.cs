using UnityEngine;

/// <summary>
/// One level gained in a match: the level it was gained from, and the level reached.
/// </summary>
public class Level {
	public int before;
	public int level_up;
	
	public Level(){
	}
}

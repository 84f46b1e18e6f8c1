using UnityEngine;

/// <summary>
/// Holds a minimum and maximum score value.
/// </summary>
public class Level {
	public int minScores;
	public int maxScores;
	
	public Level(){
	}
}

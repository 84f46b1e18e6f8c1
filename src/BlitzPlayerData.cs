using System.Collections;

/// <summary>
/// A player's state in a real-time (blitz) match: SessionState 0 while the session has not
/// started. A missing key keeps the current value.
/// </summary>
public class BlitzPlayerData : JsonInterface
{
	public int SessionState;

	public BlitzPlayerData() {}
	public BlitzPlayerData(Hashtable data) : base(data) {}

	public override void FromJson(Hashtable data)
	{
		if (data.Contains("SessionState")) {
			SessionState = data.GetInt("SessionState");
		}
	}
}

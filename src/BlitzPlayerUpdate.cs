using System.Collections;

/// <summary>
/// A player's update in a real-time (blitz) match. A missing key keeps the current value.
/// </summary>
public class BlitzPlayerUpdate : JsonInterface
{
	public BlitzPlayerData playerData = new BlitzPlayerData();

	public BlitzPlayerUpdate() {}
	public BlitzPlayerUpdate(Hashtable data) : base(data) {}

	public override void FromJson(Hashtable data)
	{
		if (data.Contains("playerData")) {
			playerData = MiniJsonExtensions.toObject<BlitzPlayerData>((Hashtable) data["playerData"]);
		}
	}
}

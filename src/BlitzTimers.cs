/*
 * Holds the blitz timer values as ints and converts them to and from a Hashtable. FromJson sets
 * only the keys present, so a missing key keeps the current value, zero on a new object.
 * ToJsonObject always writes all seven keys.
 */
using System.Collections;

public class BlitzTimers : JsonInterface {

	public int SetupTimer;
	public int SessionTimeout;
	public int HoveringTimer;
	public int QueueTimer;
	public int BackgroundSetupTimer;
	public int TurnBasedTimer;
	public int SetupBasedTimer;

	public BlitzTimers() {}
	public BlitzTimers(Hashtable data) : base(data) {}

	public override void FromJson (Hashtable data)
	{
		if (data.Contains("setupTimer")) {
			SetupTimer = (int) data["setupTimer"];
		}

		if (data.Contains("sessionTimeout")) {
			SessionTimeout = (int) data["sessionTimeout"];
		}

		if (data.Contains("hoveringTimer")) {
			HoveringTimer = (int) data["hoveringTimer"];
		}

		if (data.Contains("queueTimer")) {
			QueueTimer = (int) data["queueTimer"];
		}

		// The key is bgSetupTimer, not the field name.
		if (data.Contains("bgSetupTimer")) {
			BackgroundSetupTimer = (int) data["bgSetupTimer"];
		}

		if (data.Contains("turnBasedTimer")) {
			TurnBasedTimer = (int) data["turnBasedTimer"];
		}

		if (data.Contains("setupBasedTimer")) {
			SetupBasedTimer = (int) data["setupBasedTimer"];
		}
	}

	/// <summary>
	/// Overwrites the seven keys in the given table and leaves its other entries alone.
	/// </summary>
	public override void ToJsonObject (Hashtable data)
	{
		data["setupTimer"] = SetupTimer;
		data["sessionTimeout"] = SessionTimeout;
		data["hoveringTimer"] = HoveringTimer;
		data["queueTimer"] = QueueTimer;
		data["bgSetupTimer"] = BackgroundSetupTimer;
		data["turnBasedTimer"] = TurnBasedTimer;
		data["setupBasedTimer"] = SetupBasedTimer;
	}
}

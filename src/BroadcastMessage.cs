using UnityEngine;
using System.Collections;
using System;

public class BroadcastMessage:UnitEventAction
{
	#region implemented abstract members of UnitEventAction
	
	public string Message;
	
	/// <summary>
	/// Sends Message to the unit's listeners with the caster (the event's initiator) as their
	/// argument; a null or empty name only logs a warning.
	/// </summary>
	protected override void Execute (BaseUnit unit)
	{
		base.Execute (unit);
		
		if (!string.IsNullOrEmpty (Message)) {			
			unit.SendMessage ( Message, unit, currentInitiator);	
		} else {
			DebugUtils.LogWarning ("Value 'message' is missing");
		}
	}
	public override void FromJson (Hashtable v)
	{
		base.FromJson (v);
		
		// A missing key keeps the current Message, while ToJsonObject always writes it, even when
		// null.
		if (v.Contains ("messageValue"))
			Message = (string)v ["messageValue"];			
	}
	
	public override void ToJsonObject (Hashtable v)
	{		
		base.ToJsonObject (v);
		
		v ["messageValue"] = Message;		
	}
	#endregion
}

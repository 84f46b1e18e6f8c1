/*
 * Removes the effect whose id is in EffectUID from the unit's effect manager when executed. The id
 * is saved to and loaded from JSON under the key "eUID".
 */
using System.Collections;
using UnityEngine;
using System;


public class StopEffect : UnitEventAction
{
	public string EffectUID;

	public StopEffect()
	{
	}

	protected override void Execute(BaseUnit aContext)
	{
		base.Execute(aContext);

		// Send the command
		aContext.EffectManager.Remove(EffectUID);
	}
	
	
	public override void FromJson(Hashtable json)
	{
		base.FromJson(json);
		
		// START-Template - String
		if(json.Contains("eUID"))
		{
			// Runs only when the key exists, so a missing key leaves EffectUID unchanged.
			this.EffectUID = (string)json["eUID"];
		}
		// END-Template - String
	}

	public override void ToJsonObject(Hashtable json)
	{
		base.ToJsonObject(json);
		
		// START-Template - String
		json["eUID"] = this.EffectUID;
		// END-Template - String
	}
}

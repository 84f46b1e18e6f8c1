/*
 * Carries an ability effect's animation settings, loaded from a Hashtable where missing keys leave
 * fields unchanged and saved under the same keys; the type string becomes a WrapMode only when
 * read.
 */
using System;
using System.Collections;
using UnityEngine;

public class AbilityEffectAnimation : JsonInterface
{
	public AnimationType animType;
	public string animName;

	public string type;

	public AbilityEffectAnimation()
	{
	}

	/// <summary>
	/// The wrap mode type names ("Loop", "Once" …, in any case); Default when it names none.
	/// </summary>
	public WrapMode WrapMode
	{
		get
		{
			WrapMode mode;
			// A numeric string such as "2" also parses, because Enum.TryParse accepts underlying
			// values.
			return !string.IsNullOrEmpty( type ) && Enum.TryParse( type, true, out mode ) ? mode : WrapMode.Default;
		}
	}

	public override void FromJson( Hashtable json )
	{
		if( json.Contains( "animType" ) )
			animType = (AnimationType)(int)json["animType"];

		if( json.Contains( "animName" ) )
			animName = (string)json["animName"];

		if( json.Contains( "type" ) )
			type = (string)json["type"];
	}

	public override void ToJsonObject( Hashtable outputObject )
	{
		outputObject ["type"] = type;
		outputObject ["animType"] = animType;
		outputObject ["animName"] = animName;
	}
}

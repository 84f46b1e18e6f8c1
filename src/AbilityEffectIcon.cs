/*
 * Holds an effect icon's name and priority, moved to and from a Hashtable under matching keys;
 * SortIcons orders icons by ascending priority.
 */
using System.Collections;
using UnityEngine;

public class AbilityEffectIcon : JsonInterface
{
    public string icon_name;
    public int priority;

	public AbilityEffectIcon()
		: base()
	{
	}

    public AbilityEffectIcon( Hashtable json ) : base( json )
    {
    }

    public static int SortIcons( AbilityEffectIcon a, AbilityEffectIcon b )
    {
        // Gives a negative result when a has the lower priority: priorities 1 and 3 give -1.
        return a.priority.CompareTo( b.priority );
    }

	public override void FromJson( Hashtable a )
	{
		if( a.Contains( "icon_name" ) ) icon_name = a.GetString( "icon_name" );
		if( a.Contains( "priority" ) ) priority = (int)a["priority"];
	}

	public override void ToJsonObject( Hashtable a )
	{
		a["icon_name"] = icon_name;
		a["priority"] = priority;
	}
}

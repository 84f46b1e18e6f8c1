/*
 * Unit event action that turns on the HUD health pointer for a team, which defaults to NONE. The
 * team is read back as an int and cast to Team, while ToJsonObject writes the enum value under the
 * same key.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShowHelthPointer : UnitEventAction
{
    public Team team = Team.NONE;
    
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        if(HUD.Instance != null)
        {
            HUD.Instance.SM_SetActiveHelthPointer(team);
        }
    }
    
    public override void FromJson(Hashtable hash)
    {
        base.FromJson(hash);
        if ( hash.Contains("team") )
            team = (Team)(int)hash["team"];
    }
    
    public override void ToJsonObject(Hashtable hash)
    {
        base.ToJsonObject(hash);
        hash["team"] = team;
    }
}

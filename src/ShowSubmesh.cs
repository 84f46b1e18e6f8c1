/*
 * Unit event action that calls RotationSubMesh on the unit with the stored submesh name and true.
 * The submesh name is read from and written to the hashtable under "submesh".
 */
using System;
using System.Collections;
using UnityEngine;

public class ShowSubmesh : UnitEventAction
{
    public string submesh;
    
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        unit.RotationSubMesh(submesh, true);
    }
    
    public override void FromJson(Hashtable hash)
    {
        base.FromJson(hash);
        if ( hash.Contains("submesh") )
            submesh = (string)hash["submesh"];
    }
    
    public override void ToJsonObject(Hashtable hash)
    {
        base.ToJsonObject(hash);
        hash["submesh"] = submesh;
    }
}

/*
 * Unit event action that puts a constant highlight on the unit, in a color chosen by key from a
 * fixed table. The key defaults to LIGHT_BLUE and is saved to the hashtable and loaded from it
 * under "highlightColor".
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShowHighlightOnUnit : UnitEventAction 
{
	public string highlightColor;
    /// <summary>
    /// Only these two keys are mapped, so any other highlightColor makes the lookup in Execute
    /// throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<string, Color> highlight = new Dictionary<string, Color>() {
		{HighlightColors.BLUE, new Color32(70, 133, 195, 255)},
		{HighlightColors.LIGHT_BLUE,new Color32(112, 248, 243, 255)}};
	
	
	public ShowHighlightOnUnit()
	{
		highlightColor = HighlightColors.LIGHT_BLUE;
	}
    
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
		HighlightableObject highlightable = unit.gameObject.GetComponent<HighlightableObject>();
        if(highlightable == null)
        {
			unit.gameObject.AddComponent<HighlightableObject>().ConstantOn(highlight[highlightColor]);
        }
		else
		{
			// A unit that already has a highlighter gets its occluder turned off first; a freshly
			// added highlighter skips that step.
			highlightable.OccluderOff();
			highlightable.ConstantOn(highlight[highlightColor]);
		}
    }
	
	public override void FromJson(Hashtable hash)
	{
	    base.FromJson(hash);
	    if ( hash.Contains("highlightColor") )
	        highlightColor = (string)hash["highlightColor"];
	}
	
	public override void ToJsonObject(Hashtable hash)
	{
	    base.ToJsonObject(hash);
	    hash["highlightColor"] = highlightColor;
	}
}

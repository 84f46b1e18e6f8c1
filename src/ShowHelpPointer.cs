/*
 * Unit event action that shows the HUD help pointer, and is skipped when no HUD exists.
 */
using UnityEngine;

public class ShowHelpPointer : UnitEventAction 
{
    
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        if(HUD.Instance != null)
        {
            HUD.Instance.SM_ShowHelpPointer();
        }
    }
    
}

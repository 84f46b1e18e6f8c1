/*
 * Unit event action that shows the HUD undo pointer when a HUD exists.
 */
using UnityEngine;

public class ShowUndoPointer : UnitEventAction 
{
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        if(HUD.Instance != null)
        {
            HUD.Instance.SM_ShowUndoPointer();
        }
    }
}

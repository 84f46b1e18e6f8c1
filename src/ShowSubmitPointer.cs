/*
 * Unit event action that shows the HUD's attack-button pointer and then its submit pointer, when a
 * HUD exists.
 */
using UnityEngine;

public class ShowSubmitPointer : UnitEventAction 
{
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        if(HUD.Instance != null)
        {
            HUD.Instance.ShowAttackButtonPointer();
            HUD.Instance.SM_ShowSubmitPointer();
        }
        
    }
}

using UnityEngine;

/// <summary>
/// Tutorial action that points at the submit button, the HUD's attack button (the soldier toggle
/// that ends the turn).
/// </summary>
public class ShowSubmitPointer : UnitEventAction 
{
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        if(HUD.Instance != null)
        {
            HUD.Instance.SM_ShowSubmitPointer();
        }
        
    }
}

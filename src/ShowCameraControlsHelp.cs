/*
 * Unit event action that shows the HUD's camera controls help, and does nothing when no HUD
 * exists.
 */
using UnityEngine;

public class ShowCameraControlsHelp : UnitEventAction
{
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        if(HUD.Instance != null)
        {
            HUD.Instance.ShowCameraControlsHelp();
        }
    }
    
}

/*
 * Unit event action that places an EMPTY_CARD unit on the grid tile at (unitIndexX, unitIndexY).
 * It does this by sending a CreateUnitCommand through the game controller with the funds check
 * turned off. Both indices are saved to the hashtable and loaded from it under their own names,
 * and each keeps its prior value when its key is absent.
 */
using System;
using System.Collections;
using UnityEngine;

public class ShowUnitPointer : UnitEventAction
{
    public int unitIndexX;
    public int unitIndexY;
    
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        CreateUnitCommand command = new CreateUnitCommand();
        command.unitName = ScriptFunctions.EMPTY_CARD;
        command.tile = GridManager.Instance.Grid.GetTileByGridPosition(unitIndexX, unitIndexY);
        command.checkForSufficientFunds = false;
        GameController.Instance.ExecuteCommand(command);
    }
    
    public override void FromJson(Hashtable hash)
    {
        base.FromJson(hash);
        if ( hash.Contains("unitIndexX") )
            unitIndexX = (int)hash["unitIndexX"];
        if ( hash.Contains("unitIndexY") )
            unitIndexY = (int)hash["unitIndexY"];
    }
    
    public override void ToJsonObject(Hashtable hash)
    {
        base.ToJsonObject(hash);
        hash["unitIndexX"] = unitIndexX;
        hash["unitIndexY"] = unitIndexY;
    }
}

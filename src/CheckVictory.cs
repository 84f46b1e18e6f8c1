/*
 * Unit event action that, after the base handling, asks the GameController to re-check the game
 * state when an instance exists.
 */
using UnityEngine;

public class CheckVictory : UnitEventAction
{
    protected override void Execute(BaseUnit unit)
    {
        base.Execute(unit);
        if (GameController.Instance != null)
            GameController.Instance.CheckGameState();
    }
}

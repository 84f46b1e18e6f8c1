using System.Collections;

public class UndoAction : UnitEventAction {

    public int undoSteps = GameSettings.c17534de224bca4e91e6316405db6e632.c215f978e5191febb862aebb2d3422530;

    /// <summary>
    /// Ignores the unit it is run on; the same undo is requested once per unit the action target
    /// selects.
    /// </summary>
    protected override void Execute(BaseUnit unit) {
        GameController.Instance.ceaffcd426b193e08e136caadd937eefc(undoSteps);
    }

    /// <summary>
    /// Keeps the preset undoSteps when the key is absent.
    /// </summary>
    public override void FromJson(Hashtable data) {
        base.FromJson(data);
        if (data.Contains(ac.lk(1168675298))) {
            undoSteps = (int)data[ac.lk(1168675298)];
        }
    }

    public override void ToJsonObject(Hashtable data) {
        base.ToJsonObject(data);
        data[ac.lk(1168675298)] = undoSteps;
    }
}

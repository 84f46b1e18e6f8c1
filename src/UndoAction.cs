/*
 * Undoes a set number of steps through GameController when the action runs, with the step count
 * read from and written to JSON.
 */
using System.Collections;

public class UndoAction : UnitEventAction {

    public int undoSteps = GameSettings.Instance.MAX_LEVELS_UNDO;

    /// <summary>
    /// The unit is ignored, so with actionTarget Both the undo runs twice.
    /// </summary>
    protected override void Execute(BaseUnit unit) {
        GameController.Instance.ForceUndo(undoSteps);
    }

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

using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for a player action. Commands run through executeCommand are kept on a stack and are only
/// drained when the action is submitted.
/// </summary>
public abstract class GameAction {

    public const int UID = 0;

    public Tile SourceTile;
    public Tile DestinationTile;

    public abstract void Execute();
    public abstract GameActionData ToData();
    public abstract void FromData(GameActionData data);

    /// <summary>
    /// Ends the action's work at once; an action that runs over several frames overrides it to
    /// release what it holds.
    /// </summary>
    public virtual void Stop() {
        IsExecuting = false;
    }

    private bool _isExecuting = false;
    /// <summary>
    /// Whether the action is currently being executed.
    /// </summary>
    public bool IsExecuting {
        get {
            return _isExecuting;
        }
        set {
            // Events fire only on a real change, so setting the same value twice raises nothing.
            if(value != _isExecuting) {
                _isExecuting = value;
                if (_isExecuting) {
                    if (ActionStarted != null) {
                        ActionStarted(this);
                    }
                    EventKit.EventManager.Emit("GameAction.ActionStarted", this);
                } else {
                    // The static completion time is stamped before listeners run, so handlers of
                    // ActionFinished already see the new time.
                    ExecutionCompleteTime = Time.time;
                    if (ActionFinished != null) {
                        ActionFinished(this);
                    }
                    EventKit.EventManager.Emit("GameAction.ActionFinished", this);
                }
            }
        }
    }
    /// <summary>
    /// Shared by every action; -1 means no action has finished since the last reset.
    /// </summary>
    public static float ExecutionCompleteTime = -1f;

    public Callback<GameAction> ActionStarted;  // Called when the action begins execution
    public Callback<GameAction> ActionFinished; // Called when the action finishes executing
    public Callback<GameAction> SubmitStarted;  // Called when a submit action has begun
    public Callback<GameAction> SubmitFinished; // Called when a submit action finishes

    private Stack<GameCommand> _commandStack = new Stack<GameCommand>();

    protected GameAction() {}

    /// <summary>
    /// The command is pushed before it executes, so it is on the stack even if execute throws.
    /// </summary>
    public void executeCommand(GameCommand command) {
        this._commandStack.Push(command);
        command.execute();
    }

    /// <summary>
    /// Submits the action for calculation
    /// </summary>
    public virtual void submit() {
        if(this.SubmitStarted != null) {
            this.SubmitStarted(this);
        }
        EventKit.EventManager.Emit("GameAction.SubmitStarted");
        // Commands are submitted last-in first-out, so the most recently executed command is
        // submitted first, and the stack is empty afterwards.
        while(this._commandStack.Count > 0) {
            this._commandStack.Pop().submit();
        }
        ExecutionCompleteTime = Time.time;
        if(this.SubmitFinished != null) {
            this.SubmitFinished(this);
        }
        EventKit.EventManager.Emit("GameAction.SubmitFinished");
    }

    /// <summary>
    /// Resets the ExecutionCompleteTime static variable.
    /// </summary>
    public static void Clear() {
        ExecutionCompleteTime = -1f;
    }

    // Bus keys about the undo button's state; RadialUndo listens to them: an action starts and
    // finishes, the last action is undone, the teams swap, a turn starts, nothing is left to undo,
    // and the count of actions the turn has left after an action.
    public const string NoMoveAvaibleForAI = "GameAction.ActionStarted";
    public const string MoveAvaibleForAI = "GameAction.ActionFinished";
    public const string NoMoveAvailableForAI = EventNames.OnUndoLastAction;
    public const string curCubeColorChanged = EventNames.OnTeamSwap;
    public const string SetTurn = EventNames.OnTurnStarts;
    public const string Reset = EventNames.OnCanNotUndo;
    public const string SetUndoMove = "SetUndoMove";
}

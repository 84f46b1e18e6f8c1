using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Base for a single step of an action. submit runs undoCommand, and both paths raise the same
/// Execute callback, so listeners tell them apart by State: Finished after execute, Idle after
/// submit.
/// </summary>
public abstract class GameCommand {

	/// <summary>
	/// Called when the Command Object is pushed onto the Action Stack
	/// </summary>
	/// <remarks>
	/// Derived commands should use the finished callback to signal when execution is finished if the object is marked as
	/// non-instantaneous (IsInstantaneous = false).
	/// </remarks>
    protected abstract void executeCommand(Callback finished);

	/// <summary>
	/// Called when the Command Object is popped off of the stack.
	/// </summary>
    protected abstract void undoCommand (Callback finished);

	/// <summary>
	/// Controls how commands are stacked on the player's Action Stack.  If true, the command is pushed on the
	/// stack and executes immediately.  If false, the command is queued to be placed on the stack after
	/// commands that have already begun execution.
	/// </summary>
	/// <remarks>
	/// Commands that are internally composed of other commands should be marked "true" to ensure
	/// that they are executed immediately upon Action execution, and their child commands are added to the stack
	/// in the proper sequence.
	/// </remarks>
    public bool IsInstantaneous = true;

    /// <summary>
    /// True if the command goes onto the current action's stack (pushed and executed at once, so
    /// undoing the action takes it back): the instantaneous ones.
    /// </summary>
    public bool CanBeQueued {
        get { return IsInstantaneous; }
    }

    /// <summary>
    /// Listeners that listen to an execute and undo state.
    /// </summary>
    public Callback<GameCommand> Execute;

    private GameCommandState _state;
    /// <summary>
    /// Created with an initial capacity of 0; the stack still grows as commands are pushed.
    /// </summary>
    protected Stack<GameCommand> commands = new Stack<GameCommand>(0);

    /// <summary>
    /// The state that the command is currently in
    /// </summary>
    public GameCommandState State {
        get {
            return this._state;
        }
        protected set {
            if(value != this._state) {
                this._state = value;
            }
        }
    }

    public void execute()
    {
        this.State = GameCommandState.Running;
        // State stays Running until the derived command invokes the callback; a command that never
        // calls it never reaches Finished.
        this.executeCommand(this._onExecuteFinished);
    }

    public void submit () {
        this.State = GameCommandState.Running;
        // Submitting goes through undoCommand, and the state returns to Idle once its callback
        // runs.
        this.undoCommand (this._onUndoFinished);
    }

    private void _onExecuteFinished()
    {
        this.State = GameCommandState.Finished;
        if (this.Execute != null) {
            this.Execute(this);
        }
    }

    private void _onUndoFinished()
    {
        this.State = GameCommandState.Idle;
        if (this. Execute != null) {
            this.Execute(this);
        }
    }
}

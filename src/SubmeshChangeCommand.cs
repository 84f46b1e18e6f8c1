/*
 * Shows or hides one SubMesh as a game command and reverses it on undo: executeCommand applies the
 * chosen operation, undoCommand applies the opposite one, and both pass the negation of
 * isImmediate as SetEnabled's second argument. Both invoke their callback even when operand is
 * null and nothing changes, so the command sequence keeps moving.
 */
using UnityEngine;

public class SubmeshChangeCommand : GameCommand
{
	public enum SubmeshOperation
	{
		SHOW = 0,
		HIDE = 1
	}

	public SubMesh operand;

	public bool isImmediate;

	public SubmeshChangeCommand.SubmeshOperation operation;

	protected override void executeCommand(Callback commandExecuted)
	{
		if (operand != null)
		{
			if (operation == SubmeshChangeCommand.SubmeshOperation.SHOW)
			{
				operand.SetEnabled(true, !this.isImmediate);
			}
			else if (operation == SubmeshChangeCommand.SubmeshOperation.HIDE)
			{
				operand.SetEnabled(false, !this.isImmediate);
			}
		}
		commandExecuted();
	}

	protected override void undoCommand(Callback commandRewinded)
	{
		// Inverts the forward operation so replaying executeCommand after undoCommand restores the same state.
		if (operand != null)
		{
			if (operation == SubmeshChangeCommand.SubmeshOperation.HIDE)
			{
				operand.SetEnabled(true, !this.isImmediate);
			}
			else if (operation == SubmeshChangeCommand.SubmeshOperation.SHOW)
			{
				operand.SetEnabled(false, !this.isImmediate);
			}
		}
		commandRewinded();
	}
}

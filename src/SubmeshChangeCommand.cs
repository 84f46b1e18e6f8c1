using UnityEngine;

/// <summary>
/// Shows or hides one submesh; rewinding applies the opposite visibility, so a SHOW rewinds to
/// hidden and a HIDE to shown.
/// </summary>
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

	protected override void Execute(Callback commandExecuted)
	{
		// A null operand still reports completion, so a command sequence never stalls on a missing
		// submesh.
		if (operand != null)
		{
			if (operation == SubmeshChangeCommand.SubmeshOperation.SHOW)
			{
				operand.SetVisible(true, this.isImmediate);
			}
			else if (operation == SubmeshChangeCommand.SubmeshOperation.HIDE)
			{
				operand.SetVisible(false, this.isImmediate);
			}
		}
		commandExecuted();
	}

	protected override void ExecuteAsRewind(Callback commandRewinded)
	{
		// Inverts the forward operation so replaying Execute after rewind restores the same state.
		if (operand != null)
		{
			if (operation == SubmeshChangeCommand.SubmeshOperation.HIDE)
			{
				operand.SetVisible(true, this.isImmediate);
			}
			else if (operation == SubmeshChangeCommand.SubmeshOperation.SHOW)
			{
				operand.SetVisible(false, this.isImmediate);
			}
		}
		commandRewinded();
	}
}

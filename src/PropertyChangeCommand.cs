/// <summary>
/// An undoable change of one value: executing hands Current to the setter callbacks, undoing hands
/// back Previous. The callbacks do the writing, so the command works for any field or property.
/// </summary>
public class PropertyChangeCommand<T> : GameCommand
{
	/// <summary>
	/// The value before the change, restored on undo.
	/// </summary>
	public T Previous;

	/// <summary>
	/// The value the change sets.
	/// </summary>
	public T Current;

	private Callback<T> setter;

	/// <summary>
	/// Adds a callback that writes the value; every added callback runs on execute and on undo.
	/// </summary>
	public void Setter(Callback<T> callback)
	{
		setter += callback;
	}

	protected override void executeCommand(Callback finished)
	{
		Apply(Current);
		finished();
	}

	protected override void undoCommand(Callback finished)
	{
		Apply(Previous);
		finished();
	}

	private void Apply(T value)
	{
		if (setter != null)
		{
			setter(value);
		}
	}
}

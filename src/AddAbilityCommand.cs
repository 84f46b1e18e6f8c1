using System;

public class AddAbilityCommand : GameCommand
{
	public BaseUnit unit;
	
	public Ability ability;
	
	private Delegate callback1;
	
	private Delegate callback2;
	
	/// <summary>
	/// a runs on execute and b on undo; set both before the command runs.
	/// </summary>
	public void OnExecuteCallback(Callback<Ability> a, Callback<Ability> b)
	{
		callback1 = a;
		callback2 = b;
	}
	
	protected override void executeCommand(Callback a)
	{
		((Callback<Ability>)callback1)(ability);
		a();
	}
	
	protected override void undoCommand(Callback a)
	{
		((Callback<Ability>)callback2)(ability);
		a();
	}
}

using System;

public class AddAbilityCommand : GameCommand
{
	public BaseUnit Target;
	
	public Ability Ability;
	
	private Delegate callback1;
	
	private Delegate callback2;
	
	/// <summary>
	/// a runs on Execute and b on Undo; set both before the command runs.
	/// </summary>
	public void SetCallbacks(Callback<Ability> a, Callback<Ability> b)
	{
		callback1 = a;
		callback2 = b;
	}
	
	protected override void Execute(Callback a)
	{
		((Callback<Ability>)callback1)(Ability);
		a();
	}
	
	protected override void Undo(Callback a)
	{
		((Callback<Ability>)callback2)(Ability);
		a();
	}
}

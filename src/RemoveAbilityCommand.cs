using UnityEngine;

/// <summary>
/// Executing removes the ability and undoing adds it back, through the callbacks passed in by
/// OnExecuteCallback.
/// </summary>
public class RemoveAbilityCommand : GameCommand {
	public BaseUnit unit;
	public Ability ability;

	System.Delegate addDelegate;
	System.Delegate removeDelegate;

	/// <summary>
	/// OnExecuteCallback must be called before the command runs, or the delegate casts below fail.
	/// </summary>
	public void OnExecuteCallback(Callback<Ability> addAbilityCallback, Callback<Ability> removeAbilityCallback) {
		addDelegate = addAbilityCallback;
		removeDelegate = removeAbilityCallback;
	}
	
	protected override void executeCommand(Callback onEndCallback) {
		((Callback<Ability>) removeDelegate) (ability);
		onEndCallback();
	}
	
	protected override void undoCommand(Callback onBeginCallback) {
		((Callback<Ability>) addDelegate) (ability);
		onBeginCallback();
	}
}

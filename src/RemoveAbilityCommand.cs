using UnityEngine;

/// <summary>
/// Replay command: ending removes the ability and beginning adds it back through callbacks passed
/// in by InitParams.
/// </summary>
public class RemoveAbilityCommand : GameCommand {
	public BaseUnit unit;
	public Ability ability;

	System.Delegate addDelegate;
	System.Delegate removeDelegate;

	/// <summary>
	/// InitParams must be called before replay, or the delegate casts below fail.
	/// </summary>
	public void InitParams(Callback<Ability> addAbilityCallback, Callback<Ability> removeAbilityCallback) {
		addDelegate = addAbilityCallback;
		removeDelegate = removeAbilityCallback;
	}
	
	protected override void OnReplayEnd(Callback onEndCallback) {
		((Callback<Ability>) removeDelegate) (ability);
		onEndCallback();
	}
	
	protected override void OnReplayBegin(Callback onBeginCallback) {
		((Callback<Ability>) addDelegate) (ability);
		onBeginCallback();
	}
}

/// <summary>
/// Plays the HIT animation and returns the character to idle when it ends.
/// </summary>
public class HitState : StateBase
{
	public Callback EventOnEnd;

	public override string GetName()
	{
		return ToString();
	}

	public override void OnStart(FiniteStateAutomaton machine)
	{
		base.OnStart(machine);
		((BaseCharacter)machine.Owner).animationController.playAnim(AnimationType.HIT);
	}

	/// <summary>
	/// Stays in this state while HIT is still playing, then switches to stateIdle.
	/// </summary>
	public override StateResult Run(FiniteStateAutomaton machine)
	{
		BaseCharacter baseCharacter = (BaseCharacter)machine.Owner;
		while (baseCharacter.animationController.IsPlaying(AnimationType.HIT))
		{
			return StateResult.KeepCurrentStateResult;
		}
		return new StateResult(StateResult.Code.RunNewState, baseCharacter.stateIdle);
	}

	/// <summary>
	/// EventOnEnd fires on every exit, including the early switch from Enter.
	/// </summary>
	public override void RunExitCallback(FiniteStateAutomaton machine)
	{
		base.RunExitCallback(machine);
		if (EventOnEnd != null)
		{
			EventOnEnd();
		}
	}

	/// <summary>
	/// Skipping cuts the hit animation short and goes straight to idle.
	/// </summary>
	public override void Enter(FiniteStateAutomaton machine)
	{
		BaseCharacter baseCharacter = (BaseCharacter)machine.Owner;
		machine.SetState(baseCharacter.stateIdle);
	}
}

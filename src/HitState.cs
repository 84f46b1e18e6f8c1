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

	public override void Enter(FiniteStateAutomaton machine)
	{
		base.Enter(machine);
		((BaseCharacter)machine.Owner).animationController.CrossFade(AnimationType.HIT);
	}

	/// <summary>
	/// Stays in this state while HIT is still playing, then switches to stateIdle.
	/// </summary>
	public override StateResult Execute(FiniteStateAutomaton machine)
	{
		BaseCharacter baseCharacter = (BaseCharacter)machine.Owner;
		while (baseCharacter.animationController.IsPlayed(AnimationType.HIT))
		{
			return StateResult.Continue;
		}
		return new StateResult(StateResult.Code.RunNewState, baseCharacter.stateIdle);
	}

	/// <summary>
	/// EventOnEnd fires on every exit, including the early switch from OnLogicTriger.
	/// </summary>
	public override void Exit(FiniteStateAutomaton machine)
	{
		base.Exit(machine);
		if (EventOnEnd != null)
		{
			EventOnEnd();
		}
	}

	/// <summary>
	/// A logic trigger cuts the hit animation short and goes straight to idle.
	/// </summary>
	public override void OnLogicTriger(FiniteStateAutomaton machine)
	{
		BaseCharacter baseCharacter = (BaseCharacter)machine.Owner;
		machine.SetNewState(baseCharacter.stateIdle);
	}
}

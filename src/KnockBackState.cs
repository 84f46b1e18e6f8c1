/// <summary>
/// Plays the knock-back animation and, once it stops playing, moves to nextState.
/// </summary>
public class KnockBackState : ApplicableState
{
	public override string GetName()
	{
		return ToString();
	}

	public override void OnStart(FiniteStateAutomaton fsa)
	{
		base.OnStart(fsa);
		((BaseCharacter)fsa.Owner).animationController.playAnim(AnimationType.KNOCK_BACK);
	}

	public override StateResult Run(FiniteStateAutomaton fsa)
	{
		BaseCharacter owner = (BaseCharacter)fsa.Owner;
		if (owner.animationController.IsPlaying(AnimationType.KNOCK_BACK))
		{
			return StateResult.KeepCurrentStateResult;
		}
		return new StateResult(StateResult.Code.RunNewState, nextState);
	}
}

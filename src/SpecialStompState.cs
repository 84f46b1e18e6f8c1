/// <summary>
/// Character state that plays the SPECIALSTOMP animation on start, keeps running while that
/// animation plays, and then asks the automaton to move to nextState, which comes from
/// ApplicableState. GetName returns the object's ToString.
/// </summary>
public class SpecialStompState : ApplicableState
{
    public override string GetName()
    {
        return ToString ();
    }

	public override void OnStart (FiniteStateAutomaton fsa)
	{
		base.OnStart (fsa);
        
        var owner = (BaseCharacter)fsa.Owner;
        owner.animationController.playAnim(AnimationType.SPECIALSTOMP);
	}
	
	public override StateResult Run (FiniteStateAutomaton fsa)
	{
        var owner = (BaseCharacter)fsa.Owner;
        while (owner.animationController.IsPlaying(AnimationType.SPECIALSTOMP))
		{
            return StateResult.KeepCurrentStateResult;
        }
        return new StateResult(StateResult.Code.RunNewState, nextState);
    }
}


/// <summary>
/// Character state that plays the SPAWN animation and hands over to the owner's idle state once it
/// ends; the automaton's owner is cast to BaseCharacter throughout. OnStart starts the animation.
/// On each OnUpdate call, unless the replay is being skipped, it plays the spawn sound if set and
/// begins a linear BaseUnitTweener tween whose one-shot finish sends FadeInState on the main
/// thread; it also adds the named spawn effect when EffectsContainer finds it, and switches to
/// stateIdle once SPAWN stops playing. Run keeps the state while SPAWN plays and then requests
/// stateIdle. Enter sets stateIdle directly, and RunEnterCallback raises Finished after the base
/// callback.
/// </summary>
public class SpawnState : StateBase
{
	public Callback Finished;

    public override string GetName()
    {
        return ToString ();
    }

	public override void OnStart (FiniteStateAutomaton fsa)
	{
		base.OnStart (fsa);
        
        var owner = (BaseCharacter)fsa.Owner;
        owner.animationController.playAnim(AnimationType.SPAWN);
	}
	
	public override void OnUpdate (FiniteStateAutomaton fsa)
	{
		base.OnUpdate (fsa);

        var owner = (BaseCharacter)fsa.Owner;

        if (owner.spawnSound != null && !GameController.Instance.SkipReplay)
        {
            Audio.SoundManager.Instance.PlaySound(new Audio.Sound(owner.spawnSound));
        }

        if (owner.spawnTweenTime != 0 && !GameController.Instance.SkipReplay)
        {
            BaseUnitTweener.Begin(owner, owner.spawnTweenTime, owner.spawnDelay, true);
            // The tween is set to linear easing after Begin has set it up.
            owner.GetComponent<BaseUnitTweener>().method = UITweener.Method.Linear;
            Utils.SetTweenTarget(owner);
            EventDelegate.Add(owner.GetComponent<BaseUnitTweener>().onFinished, () =>
            {
                owner.SCEvents.SendStateInMainThread("FadeInState");
            }, true);
        }

        if (!string.IsNullOrEmpty(owner.spawnEffect) && owner.gameObject.GetComponent<EffectsContainer>() != null)
        {
            var effectData = owner.gameObject.GetComponent<EffectsContainer>().FindDataByName(owner.spawnEffect);
            
            if (effectData != null)
            {
                owner.EffectManager.Add(effectData);
            }
        }
		
		if (!owner.animationController.IsPlaying(AnimationType.SPAWN))
		{
            fsa.SetState(owner.stateIdle);
		}
	}
	
	public override StateResult Run (FiniteStateAutomaton fsa)
	{
        var owner = (BaseCharacter)fsa.Owner;
        while (owner.animationController.IsPlaying(AnimationType.SPAWN))
		{
            return StateResult.KeepCurrentStateResult;
        }
        return new StateResult(StateResult.Code.RunNewState, owner.stateIdle);
    }
	
	public override void RunEnterCallback (FiniteStateAutomaton fsa)
	{
		base.RunEnterCallback (fsa);

        if (Finished != null)
        {
            Finished();
        }
    }

	public override void Enter (FiniteStateAutomaton fsa)
	{
        var owner = (BaseCharacter)fsa.Owner;
        fsa.SetState(owner.stateIdle);
	}
}

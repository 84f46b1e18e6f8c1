/*
 * Keeps a character in its idle animation state inside the state machine. OnStart plays the
 * selected or plain idle animation, arms a random timer and registers a become-active callback.
 * Run switches to the die state when the owner has died. Otherwise it re-arms the timer based on
 * when the last game action finished. RunExitCallback unregisters the callback under the same key.
 * Run, the callback and RandomIdleInterval share isIdle and idleInterval.
 */
using UnityEngine;

public class IdleState : StateBase
{
    /// <summary>
    /// Time.time at or after which the next idle reschedule is due.
    /// </summary>
    float idleInterval;
    /// <summary>
    /// True while the random idle timer is armed.
    /// </summary>
    bool isIdle;

	public override string GetName ()
	{
		return ToString();
	}

    public override void OnStart(FiniteStateAutomaton fsmInUse)
    {
        base.OnStart(fsmInUse);


        BaseCharacter ownerCharacter = (BaseCharacter)fsmInUse.Owner;

        // The selected-idle animation is played only for a living, selected character on the team
        // whose turn it is.
        if (ownerCharacter.IsSelected && ownerCharacter.team == GameController.Instance.CurrentTeam && ownerCharacter.IsAlive)
        {
            ownerCharacter.animationController.playAnim(AnimationType.IDLE_SELECTED);
        }
        else if (ownerCharacter.IsAlive)
        {
            RandomIdleInterval(0);
            ownerCharacter.animationController.playAnim(AnimationType.IDLE);
        }

        // Registered under the "IdleState" key; RunExitCallback removes it with the same key and
        // callback.
        ownerCharacter.OnBecomeActive<BaseUnit>("IdleState", OnBecomeActiveCallback);
    }

	public override StateResult Run(FiniteStateAutomaton fsmInUse) 
	{
        BaseCharacter ownerCharacter = (BaseCharacter)fsmInUse.Owner;

        if(ownerCharacter.IsAlive == false)
        {
            // The cast uses as, so the owner's stateDie must really be a DieState. The flag is set
            // before the switch so that the die state knows it was entered from idle.
            DieState dieState = ownerCharacter.stateDie as DieState;
            dieState.DieFromIdle = true;
            
            return new StateResult(StateResult.Code.RunNewState, dieState);
        }
        
        // Once the grace period after the last finished action has passed, restart the random
        // idle timer if it is not running.
        if (ownerCharacter.IsSelected == false && 
            isIdle == false &&
            GameAction.ExecutionCompleteTime > 0 &&
            Time.time > GameAction.ExecutionCompleteTime + GameSettings.Instance .idleStateIdleIntervalExpiration &&
            CameraFollow.IsCameraFollow == false)
        {
            // Re-arms the timer only when no timer is running and the grace setting has fully
            // elapsed since the last action finished. It also requires the camera not to be
            // following.
            RandomIdleInterval(0f);
        }
        else if (ownerCharacter.IsSelected == false && 
            GameAction.ExecutionCompleteTime > 0 &&
            Time.time < GameAction.ExecutionCompleteTime + GameSettings.Instance.idleStateIdleIntervalExpiration &&
            CameraFollow.IsCameraFollow == false)
        {
            // During the grace period the timer is cleared, so the branch above can re-arm it once
            // the period has passed.
            isIdle = false;
        }


        if (ownerCharacter.IsSelected == false && isIdle && Time.time >= idleInterval&& CameraFollow.IsCameraFollow == false)
        {
            // When the timer expires, the next deadline also counts the current animation's
            // length. For example, at time 10 with a 2-second animation, the next deadline is 12
            // plus the random gap.
            float animDuration = ownerCharacter.animationController.GetAnimationDuration();

            RandomIdleInterval(animDuration);
        }

        return StateResult.KeepCurrentStateResult;
	}
	
	

	public override void RunExitCallback(FiniteStateAutomaton fsmInUse)
	{
		base.RunExitCallback(fsmInUse);
        BaseCharacter ownerCharacter = (BaseCharacter)fsmInUse.Owner;
        ownerCharacter.OnBecomeNotActive<BaseUnit>("IdleState", OnBecomeActiveCallback);
	}

    void OnBecomeActiveCallback(BaseUnit unit)
    {
        // Only living or immortal units on the current team react. A selected unit gets
        // IDLE_SELECTED. Others get plain idle and a fresh timer, but only when
        // CameraFollow.IsSelectBasy is false.
        if (unit.IsAlive || unit.IsImmortal)
        {
            if (unit.team == GameController.Instance.CurrentTeam)
            {
                BaseCharacter character = (BaseCharacter)unit;

                if (character.IsSelected)
                {
                    character.animationController.playAnim(AnimationType.IDLE_SELECTED);
                }
                else if (CameraFollow.IsSelectBasy == false){
                    RandomIdleInterval(0);
                    character.animationController.playAnim(AnimationType.IDLE);
                }
            }
        }
    }

    void RandomIdleInterval(float spaceTime)
    {
        // The deadline is now plus spaceTime plus a random gap between the min and max settings.
        idleInterval = Time.time + spaceTime + Random.Range(GameSettings.Instance.minTimeBetweenAnimationPlays, GameSettings.Instance.maxTimeBetweenAnimationPlays);
        isIdle = true;
    }


	public override void Enter (FiniteStateAutomaton fsmInUse)
	{
	}
	
}

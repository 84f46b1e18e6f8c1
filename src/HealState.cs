/*
 * Plays the owner's heal animation on start and moves to nextState once it stops playing. OnUpdate
 * checks this and sets the state itself, while Run returns a result that asks for the change.
 */
using System;
using UnityEngine;
using Object = System.Object;

public class HealState : ApplicableState
{
    public HealState()
    {

    }
    override public string GetName()
    {
        return base.ToString();
    }

    override public void OnStart(FiniteStateAutomaton sm)
    {
        base.OnStart(sm);

        ((BaseCharacter)sm.Owner).animationController.playAnim(AnimationType.HEAL);
    }

    override public void OnUpdate(FiniteStateAutomaton sm)
    {
        base.OnUpdate(sm);

        BaseCharacter character = (BaseCharacter)sm.Owner;

        if (!character.animationController.IsPlaying(AnimationType.HEAL))
        {
            sm.SetState(nextState);
        }
    }

    override public StateResult Run(FiniteStateAutomaton sm)
    {
        BaseCharacter character = (BaseCharacter)sm.Owner;

        // The loop body always returns, so this acts as an if.
        while (character.animationController.IsPlaying(AnimationType.HEAL))
        {
            return StateResult.KeepCurrentStateResult;
        }

        return new StateResult(StateResult.Code.RunNewState, nextState);
    }
}

/*
 * Character state that plays the win animation on start, falling back to idle when the owner's
 * animation controller lacks one. It terminates on its first run.
 */
using System;
using UnityEngine;
using Random = System.Random;

public class WinState : StateBase
{
  public override string GetName()
  {
    return ToString();
  }

  public override void OnStart(FiniteStateAutomaton fsa)
  {
    base.OnStart(fsa);
    // Assumes the automaton's owner is a BaseCharacter; the cast throws otherwise.
    CharacterAnimation characterAnimation = ((BaseCharacter)fsa.Owner).animationController;
    if (characterAnimation.HasAnimation(AnimationType.WIN))
    {
      characterAnimation.playAnim(AnimationType.WIN);
    }
    else
    {
      characterAnimation.playAnim(AnimationType.IDLE);
    }
  }


  public override StateResult Run(FiniteStateAutomaton fsa)
  {
    return StateResult.TerminateResult;
  }

  public override void Enter(FiniteStateAutomaton fsa)
  {
  }
}

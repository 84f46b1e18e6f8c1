using System;
using UnityEngine;
using Random = System.Random;

public class WinState : StateBase
{
  public override string GetStateName()
  {
    return ToString();
  }

  public override void OnEnter(FiniteStateAutomaton fsa)
  {
    base.OnEnter(fsa);
    // Assumes the automaton's owner is a BaseCharacter.
    CharacterAnimation characterAnimation = ((BaseCharacter)fsa.Owner).animationController;
    // Falls back to idle for characters that have no win animation.
    if (characterAnimation.AnimationExists(AnimationType.WIN))
    {
      characterAnimation.SetAnimation(AnimationType.WIN);
    }
    else
    {
      characterAnimation.SetAnimation(AnimationType.IDLE);
    }
  }


  /// <summary>
  /// Finishes on the first update, so the state lasts one tick while the animation keeps playing.
  /// </summary>
  public override StateResult OnUpdate(FiniteStateAutomaton fsa)
  {
    return StateResult.FINISHED;
  }

  public override void OnExit(FiniteStateAutomaton fsa)
  {
  }
}

/// <summary>
/// A state that starts the owner's attack animation on entry. Each Run keeps the state current
/// while that animation plays and then asks the automaton to run nextState. The owner must be a
/// BaseCharacter.
/// </summary>
public class AttackState: ApplicableState {

  public AttackState() {
  }

  public override string GetName() {
    return this.ToString();
  }

  public override void OnStart(FiniteStateAutomaton owner) {
    base.OnStart(owner);
    ((BaseCharacter)owner.Owner).animationController.playAnim(AnimationType.ATTACK);

  }

  public override StateResult Run(FiniteStateAutomaton fsa) {

    BaseCharacter owner = (BaseCharacter) fsa.Owner;
    while(owner.animationController.IsPlaying(AnimationType.ATTACK)) {
      return StateResult.KeepCurrentStateResult;
    }

    return new StateResult(StateResult.Code.RunNewState, nextState);

  }
}

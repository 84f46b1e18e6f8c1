/// <summary>
/// Death state: plays the die animation on entry and keeps running until something outside moves
/// the automaton on; OnResult fires only on exit.
/// </summary>
public class DieState : StateBase
{
    public Callback OnResult;
    public bool ImmediateDestroy;
    /// <summary>
    /// How the unit came to die: by an attack, or while it stood idle.
    /// </summary>
    public bool FromAttack;
    public bool DieFromIdle;

    public DieState()
    {

    }

    public override string GetName()
    {
        return base.ToString();
    }

    public override void OnStart(FiniteStateAutomaton a)
    {
        base.OnStart(a);

        ((BaseCharacter)a.Owner).animationController.playAnim(AnimationType.DIE, ImmediateDestroy);
    }

    /// <summary>
    /// Never finishes by itself, so the transition out must come from elsewhere.
    /// </summary>
    public override StateResult Run(FiniteStateAutomaton a)
    {
        return StateResult.KeepCurrentStateResult;
    }

    public override void RunExitCallback(FiniteStateAutomaton a)
    {
        base.RunExitCallback(a);

        // callback
        if (OnResult != null)
        {
            OnResult();
        }
    }

    public override void Enter(FiniteStateAutomaton a)
    {
        // do nothing
    }
}

/// <summary>
/// Death state: plays the die animation on entry and keeps running until something outside moves
/// the automaton on; OnResult fires only on exit.
/// </summary>
public class DieState : StateBase
{
    public Callback OnResult;
    public bool ImmediateDestroy;

    public DieState()
    {

    }

    public override string ToString()
    {
        return base.ToString();
    }

    public override void OnEnter(FiniteStateAutomaton a)
    {
        base.OnEnter(a);

        ((BaseCharacter)a.Owner).animationController.Play(AnimationType.DIE, ImmediateDestroy);
    }

    /// <summary>
    /// Never finishes by itself, so the transition out must come from elsewhere.
    /// </summary>
    public override StateResult Tick(FiniteStateAutomaton a)
    {
        return StateResult.Running;
    }

    public override void OnExit(FiniteStateAutomaton a)
    {
        base.OnExit(a);

        // callback
        if (OnResult != null)
        {
            OnResult();
        }
    }

    public override void Reset(FiniteStateAutomaton a)
    {
        // do nothing
    }
}

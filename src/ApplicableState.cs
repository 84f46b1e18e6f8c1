
/// <summary>
/// A state that, once entered, hands control straight to nextState and terminates on run, while
/// tracking two events that may arrive in either order: results displayed, through TryFinish, and
/// results applied, through RunExitCallback. Whichever comes second fires ExitCallback once, clears
/// it, and resets the tile, hold flag and target display; OnStart clears the flags for each new
/// run.
/// </summary>
public class ApplicableState : StateBase
{
    public EffectTargets effectTargets;

    public StateBase nextState;

    public bool isHeld = false;

    public Callback OnComplete { private get; set; }

    /// <summary>
    /// Applies the state's action (damage, heal …) when the animation reaches its hit point.
    /// </summary>
    public Callback OnTriggerDamageCallback;

    private bool _hitApplied;

    /// <summary>
    /// Set by the first TryFinish of a run, so OnComplete fires at most once per run.
    /// </summary>
    private bool _resultsDisplayed;

    /// <summary>
    /// Set when RunExitCallback has run; TryFinish only fires ExitCallback and resets once this is
    /// also set.
    /// </summary>
    private bool _resultsApplied;

    private Tile _tile;

    public Tile CurrentTile
    {
        get
        {
            return _tile;
        }
        set
        {
            if (_tile != value)
            {
                _tile = value;
            }
        }
    }

    public override string GetName()
    {
        return ToString();
    }

    public override void OnStart(FiniteStateAutomaton fsm)
    {
        base.OnStart(fsm);
        _resultsDisplayed = false;
        _resultsApplied = false;
        _hitApplied = false;
    }

    /// <summary>
    /// Runs OnTriggerDamageCallback once per run; RunExitCallback runs it if the animation never
    /// reached its hit point, so the action is applied either way.
    /// </summary>
    public void OnHitApplicable()
    {
        if (_hitApplied)
        {
            return;
        }
        _hitApplied = true;
        if (OnTriggerDamageCallback != null)
        {
            OnTriggerDamageCallback();
        }
    }

    public override StateResult Run(FiniteStateAutomaton fsm)
    {
        return StateResult.TerminateResult;
    }

    public void TryFinish()
    {
        if (_resultsDisplayed)
        {
            return;
        }
        _resultsDisplayed = true;
        if (OnComplete != null)
        {
            OnComplete();
        }
        if (_resultsApplied)
        {
            if (this.ExitCallback != null)
            {
                this.ExitCallback();
                // Cleared after firing so a later RunExitCallback cannot call it again.
                this.ExitCallback = null;
            }
            Reset();
        }
    }

    public override void RunEnterCallback(FiniteStateAutomaton fsm)
    {
        base.RunEnterCallback(fsm);
        // A held state leaves TryFinish to be called later, so displaying results can be delayed
        // past entry.
        if (!isHeld)
        {
            TryFinish();
        }
    }

    public override void RunExitCallback(FiniteStateAutomaton fsm)
    {
        OnHitApplicable();
        if (_resultsDisplayed && this.ExitCallback != null)
        {
            this.ExitCallback();
            this.ExitCallback = null;
        }
        _resultsApplied = true;
        if (_resultsDisplayed)
        {
            Reset();
        }
    }

    protected void Reset()
    {
        _tile = null;
        isHeld = false;
        if (effectTargets != null)
        {
            effectTargets.hideTargets();
        }
    }

    public override void Enter(FiniteStateAutomaton fsm)
    {
        fsm.SetState(nextState);
    }
}

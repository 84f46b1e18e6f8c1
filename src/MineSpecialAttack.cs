public class MineSpecialAttack : SpecialAttackState
{
    private BaseCharacter targetChar;
    private float delayTimer;

    public override string GetStateName()
    {
        return ToString();
    }

    // Use this for initialization
    public override void OnEnterState(FiniteStateAutomaton fsm)
    {
        // The FSM owner must be a BaseCharacter, or this cast throws.
        targetChar = (BaseCharacter)fsm.Owner;

        // Visible to the opponent only while this state runs. OnExitState clears it again.
        targetChar.isVisibleForOpponent = true;

        // Spawn effects play only for a mine of the other team. The owner must then be a Mine, or
        // the call fails.
        if (targetChar.team != GameController.Instance.OwnTeam)
        {
            (targetChar as Mine).PlaySpawnEffects();
        }

        base.OnEnterState(fsm);
    }

    public override void Tick(FiniteStateAutomaton fsm)
    {
        base.Tick(fsm);
    }

    public override StateResult Execute(FiniteStateAutomaton fsm)
    {
        while (targetChar.animationController.PlayAnimation(AnimationType.ATTACK)) return StateResult.KeepCurrentStateResult;        

        return new StateResult(StateResult.Code.RunNewState, targetChar.stateDie);
    }

    public override void OnExitState(FiniteStateAutomaton fsm)
    {
        base.OnExitState(fsm);
        targetChar.isVisibleForOpponent = false;
        // Delays are zeroed before DestroyImmediate, so the mine is removed at once with no fade.
        targetChar.removeDelay = 0;
        targetChar.removeTweenTime = 0f;
        targetChar.DestroyImmediate();
    }

    public override void SetSpecialActive(bool active)
    {
        base.SetSpecialActive(active);
    }
}

public class MineSpecialAttack : SpecialAttackState
{
    private BaseCharacter targetChar;
    private float delayTimer;

    public override string GetName()
    {
        return ToString();
    }

    // Use this for initialization
    public override void OnStart(FiniteStateAutomaton fsm)
    {
        // The FSM owner must be a BaseCharacter, or this cast throws.
        targetChar = (BaseCharacter)fsm.Owner;

        // Visible to the opponent only while this state runs. RunExitCallback clears it again.
        targetChar.isVisibleForOpponent = true;

        // Spawn effects play only for a mine of the other team. The owner must then be a Mine, or
        // the call fails.
        if (targetChar.team != GameController.Instance.OwnTeam)
        {
            (targetChar as Mine).PlaySpawnEffects();
        }

        base.OnStart(fsm);
    }

    public override void OnUpdate(FiniteStateAutomaton fsm)
    {
        base.OnUpdate(fsm);
    }

    public override StateResult Run(FiniteStateAutomaton fsm)
    {
        while (targetChar.animationController.IsPlaying(AnimationType.ATTACK)) return StateResult.KeepCurrentStateResult;        

        return new StateResult(StateResult.Code.RunNewState, targetChar.stateDie);
    }

    public override void RunExitCallback(FiniteStateAutomaton fsm)
    {
        base.RunExitCallback(fsm);
        targetChar.isVisibleForOpponent = false;
        // Delays are zeroed before the removal, so the mine is removed at once with no fade.
        targetChar.removeDelay = 0;
        targetChar.removeTweenTime = 0f;
        targetChar.RemoveFromGame();
    }

    public override void SetSpecialActive(bool active)
    {
        base.SetSpecialActive(active);
    }
}

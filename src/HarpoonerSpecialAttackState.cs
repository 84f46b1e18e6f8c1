/*
 * Drags the targeted unit toward its owner while the attack animation plays, then moves the unit
 * onto the tile it reached. OnStart caches the owner, the target and the direction. Run moves the
 * target each frame while specialActive is set. The tile change is issued as a command both when
 * the special turns off and when the state exits.
 */
using UnityEngine;

public class HarpoonerSpecialAttackState : SpecialAttackState
{
    BaseCharacter owner;
    Vector3 targetDirection;
    BaseCharacter target;
    float pushOffset;

    public HarpoonerSpecialAttackState()
    {

    }

    override public string GetName()
    {
        return base.ToString();
    }

    override public void OnStart(FiniteStateAutomaton sm)
    {
        owner = (BaseCharacter)sm.Owner;
        targetDirection = CurrentTile.GetDirection(owner.GetTile()).normalized;
        target = (BaseCharacter)CurrentTile.GetUnit();
        // The pull length is 1.7 per tile between the two units, less one tile so the target stops
        // next to the owner; at distance 3 this gives 3.4.
        pushOffset = (target.GetTile().GetDistance(owner.GetTile()) - 1) * 1.7f;

        base.OnStart(sm);
    }

    override public StateResult Run(FiniteStateAutomaton sm)
    {
        while (owner.animationController.IsPlaying(AnimationType.ATTACK))
        {

            // pull enemy
            if (specialActive)
            {
                // Each frame's step is pushOffset divided by specialDelay, times the frame time.
                target.transform.position += targetDirection * Time.deltaTime * (pushOffset / specialDelay);
            }

            return StateResult.KeepCurrentStateResult;
        }

        return new StateResult(StateResult.Code.RunNewState, nextState);
    }

    override public void RunExitCallback(FiniteStateAutomaton sm)
    {
        this.specialActive = false;

        Tile targetTile = target.GetTile();

        TilePropertyChangeCommand command = new TilePropertyChangeCommand();
        command.Previous = target.GetTile();
        // Recomputes the destination from the target's current tile and distance rather than
        // reusing pushOffset.
        command.Current = GridManager.Instance.Grid.GetTileByTouchPosition(targetTile.GetPosition() + ( targetDirection * (targetTile.GetDistance(owner.GetTile()) - 1) * 1.7f));
        command.Setter(target.SetTile);
        GameController.Instance.ExecuteCommand(command);

        base.RunExitCallback(sm);
    }

    override public void SetSpecialActive(bool active)
    {
        if (specialActive && !active)
        {
            Tile targetTile = target.GetTile();

            TilePropertyChangeCommand command = new TilePropertyChangeCommand();
            command.Previous = target.GetTile();
            command.Current = GridManager.Instance.Grid.GetTileByTouchPosition(targetTile.GetPosition() + ( targetDirection * pushOffset ));
            command.Setter(target.SetTile);
            GameController.Instance.ExecuteCommand(command);
        }

        base.SetSpecialActive(active);
    }   
}

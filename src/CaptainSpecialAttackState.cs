/*
 * Drives the captain's hook attack. OnStart records the hook's local position, the direction and
 * distance to the target tile, and a knock-back listener. While the attack animation plays, Run
 * first slides the hook toward the target when moveHook is set, then pulls the owner along once
 * the special is active. SkipReplay puts the hook back and, unless a knock-back was heard, moves
 * the owner to the tile next to the target. SkipReplay runs on skipped replays, on exit, and when
 * an active special ends for a non-impactor.
 */
using UnityEngine;

public class CaptainSpecialAttackState : SpecialAttackState
{
    Vector3       _hookStartPosition;
    
    BaseCharacter   _owner;    
    Vector3         _moveDir;
    Vector3         _centerTarget;
    float           _distance;
    
    bool            _isKnockback;

    #region IState implementation    
    
    public override string GetName()    { return ToString(); }
    
    public override void OnStart(FiniteStateAutomaton automaton)
    {   
        specialDelay = 0.3f;
        _owner = (BaseCharacter)automaton.Owner;

        _hookStartPosition = (_owner as Captain).hook.localPosition;

        (_owner as Captain).moveHook = false;
        
        _centerTarget = CurrentTile.GetPosition() + new Vector3(0f, 1.2f, 0f);
        _moveDir = _owner.GetTile().GetDirection(CurrentTile).normalized;
        // The owner stops one tile short of the target: a target 4 tiles away with TileSize 2
        // gives (4-1)*2 = 6 units.
        _distance = ((_owner.GetTile().GetDistance(CurrentTile)) - 1) * GridManager.Instance.Grid.TileSize; 
        _isKnockback = false;
        
        // Removing the handler before adding it keeps a single subscription when OnStart runs
        // again on the same state object.
        _owner.knockBackDelegate -= OnKnockBack;
        _owner.knockBackDelegate += OnKnockBack;
        
        if (GameController.Instance.SkipReplay)
        {
            SkipReplay();
        }
        
        base.OnStart(automaton);      
    }
    
    void OnKnockBack()
    {
        _isKnockback = true;
    }
    
    void SkipReplay()
    {
        (_owner as Captain).hook.localPosition = _hookStartPosition;
        if (!_isKnockback)
        {
            Tile newTarget = _owner.GetTile();
            // Recomputes the stop tile from where the owner stands now: the owner's tile plus
            // direction times (tiles left minus one) times TileSize, looked up as a touch
            // position.
            Tile target = GridManager.Instance.Grid.GetTileByTouchPosition(newTarget.GetPosition() + _moveDir * (newTarget.GetDistance(CurrentTile) - 1) * GridManager.Instance.Grid.TileSize);
            
            _owner.MoveToTile(target);
        }
    }

    public override StateResult Run(FiniteStateAutomaton automaton)
    {   
        if (GameController.Instance.SkipReplay)
        {
            SkipReplay();
            return new StateResult(StateResult.Code.RunNewState, nextState);
        }

        // The attack animation sets the length of the state; once it stops playing, control passes
        // to nextState.
        if (_owner.animationController.IsPlaying(AnimationType.ATTACK))
        {
            if ((_owner as Captain).moveHook && !specialActive)
            {
                Vector3 hookPos = (_owner as Captain).hook.position;
                // The speed _distance/0.15 makes the hook cover the whole gap in 0.15 s. Its y is
                // then pinned at 1.2, the same height as _centerTarget.
                hookPos += _moveDir * Time.deltaTime * (_distance / 0.15f);
                (_owner as Captain).hook.position = new Vector3(hookPos.x, 1.2f, hookPos.z);
            }
            
            if (specialActive)
            {
                // Once the victim is hit, the owner covers _distance in specialDelay (0.3 s)
                // while the hook stays on the target.
                _owner.transform.position += _moveDir * Time.deltaTime * (_distance / specialDelay);
                (_owner as Captain).hook.position = _centerTarget;
            }
            
            return StateResult.KeepCurrentStateResult;                        
        }        
        else
        {
            return new StateResult(StateResult.Code.RunNewState, nextState); 
        }
    }
    
    public override void RunExitCallback(FiniteStateAutomaton automaton)
    {       
        specialActive = false;
        
        (_owner as Captain).moveHook = false;
        
        // Snapping here settles the owner's final tile even if the pull was cut short by a
        // frame-time mismatch or the animation ending.
        SkipReplay();
        
        base.RunExitCallback(automaton);       
    }

    public override void SetSpecialActive(bool isImpactor)
    {
        (_owner as Captain).moveHook = false;        
        
        // The owner is snapped to its stop tile only when a special that was running is turned off
        // for the non-impactor side.
        if (specialActive && !isImpactor)
        {
            SkipReplay();
        }
        
        base.SetSpecialActive(isImpactor);
    }
    
    #endregion
}

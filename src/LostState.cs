/// <summary>
/// Plays the LOSS animation on the owning character when started, falling back to IDLE if that
/// animation is missing, and then stays put: Run always keeps the current state and Enter does
/// nothing. The owner must be a BaseCharacter, or the cast throws.
/// </summary>
public class LostState : StateBase
{
    public override string GetName()
    {
        return ToString();
    }

    public override void OnStart( FiniteStateAutomaton fsm )
    {
        base.OnStart( fsm );
        
        CharacterAnimation animCtrl = ((BaseCharacter)fsm.Owner).animationController;
        
        if ( animCtrl.HasAnimation( AnimationType.LOSS ) )
            animCtrl.playAnim( AnimationType.LOSS );
        else 
            animCtrl.playAnim( AnimationType.IDLE );
                
    }

    public override StateResult Run( FiniteStateAutomaton fsm )
    {
        return StateResult.KeepCurrentStateResult;
    }
    
    public override void Enter( FiniteStateAutomaton fsm ) {}
}

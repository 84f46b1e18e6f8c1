/// <summary>
/// Moves the owner onto Destination at once, then hands over to its idle state. From is the
/// teleporter's state the jump started from.
/// </summary>
public class TeleportingState : ApplicableState
{
	public Tile Destination;

	public TeleportState From;

	public override string GetName()
	{
		return ToString();
	}

	public override void OnStart(FiniteStateAutomaton fsa)
	{
		base.OnStart(fsa);
		BaseCharacter owner = (BaseCharacter)fsa.Owner;
		owner.SetTile(Destination);
	}

	public override StateResult Run(FiniteStateAutomaton fsa)
	{
		BaseCharacter owner = (BaseCharacter)fsa.Owner;
		return new StateResult(StateResult.Code.RunNewState, nextState != null ? nextState : owner.stateIdle);
	}
}

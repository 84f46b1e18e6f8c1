
/// <summary>
/// AttackState with a specialActive flag set through SetSpecialActive and a specialDelay defaulting
/// to 0.4 seconds.
/// </summary>
public class SpecialAttackState : AttackState
{
	protected bool specialActive = false;
	public float specialDelay = 0.4f;

	public virtual void SetSpecialActive(bool isEndForce)
	{
		specialActive = isEndForce;
	}
}

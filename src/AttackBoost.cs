/// <summary>
/// A BoostUnit subclass that declares only a parameterless constructor and adds no members of its
/// own.
/// </summary>
public class AttackBoost : BoostUnit
{
	public AttackBoost()
	{
	}

}

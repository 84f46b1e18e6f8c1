/// <summary>
/// A BoostUnit that adds no members of its own to its base.
/// </summary>
public class MagicalDefenceBoost : BoostUnit
{
}

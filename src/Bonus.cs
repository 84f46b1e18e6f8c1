using System.Xml.Serialization;

/// <summary>
/// Bonus given as a type (its ID) with an amount (its Value).
/// </summary>
public class Bonus
{
	public string ID;	
	public int Value;
}

using System.Xml.Serialization;

/// <summary>
/// Bonus given as a type with an amount.
/// </summary>
public class Bonus
{
	public string type;	
	public int amount;
}

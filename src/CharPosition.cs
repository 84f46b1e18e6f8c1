/// <summary>
/// Holds a character together with an occurrence count; both fields are mutable.
/// </summary>
internal sealed class CharPosition
{
	public char Character;

	public int Occurrences;

	public CharPosition(char character, int occurrences)
	{
		Character = character;
		Occurrences = occurrences;
	}
}

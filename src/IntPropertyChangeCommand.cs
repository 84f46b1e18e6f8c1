/// <summary>
/// Closed generic type of the property-change command for int values.
/// </summary>
public class IntPropertyChangeCommand : PropertyChangeCommand<int>
{
}

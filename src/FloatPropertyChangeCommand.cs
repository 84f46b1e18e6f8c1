/// <summary>
/// Fixes the generic property change command to float values.
/// </summary>
public class FloatPropertyChangeCommand : PropertyChangeCommand<float>
{
}

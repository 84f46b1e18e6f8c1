
/// <summary>
/// Pairs a view type with whether it covers the whole screen.
/// </summary>
public class View
{
    public ViewType Type;
    public bool IsFullScreenView;

    public View( ViewType type, bool isFullScreenView )
    {
        Type = type;
        IsFullScreenView = isFullScreenView;
    }
}

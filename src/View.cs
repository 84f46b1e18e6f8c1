
/// <summary>
/// Pairs a view type with whether it covers the whole screen (its order: Back passes over the
/// views of lower order than the one it leaves).
/// </summary>
public class View
{
    public ViewType type;
    public bool order;

    public View( ViewType type, bool isFullScreenView )
    {
        this.type = type;
        order = isFullScreenView;
    }
}

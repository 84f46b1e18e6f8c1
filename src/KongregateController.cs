/// <summary>
/// Sign-in through the Kongregate portal: the portal's login is offered where the game runs on it,
/// and the name it proposes pre-fills the nickname form.
/// </summary>
public static class KongregateController
{
    /// <summary>
    /// The name the server passed on from the portal at login; empty when it proposed none.
    /// </summary>
    public static string proposedName;

    public static bool IsAvailable
    {
        get { return Platform.IsKongregate(); }
    }
}

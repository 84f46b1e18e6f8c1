using UnityEngine;

/// <summary>
/// Opens a web address outside the game.
/// </summary>
public static class OpenURL
{
    public static void ExternalLink(string url)
    {
        Application.OpenURL(url);
    }
}

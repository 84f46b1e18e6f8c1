using UnityEngine;

/// <summary>
/// The names shown for the two sides: the signed-in player's, and the opponent's of the current
/// game.
/// </summary>
public static class NicknamesController
{
    /// <summary>
    /// The name the server confirmed at login or on naming; empty before the profile is complete.
    /// </summary>
    public static string GetPlayerNickname()
    {
        return PlayerPrefsExt.GetEncryptedString("userName");
    }

    /// <summary>
    /// The opponent of the game the player is in; empty outside a game.
    /// </summary>
    public static string GetOpponentNickname()
    {
        GameReference current = NetworkController.Instance.Current;
        if (current == null || current.OpponentName == null)
        {
            return string.Empty;
        }
        return current.OpponentName;
    }
}

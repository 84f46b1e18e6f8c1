/// <summary>
/// Snapshot of the server's state of the online game, taken at Refresh. GameController compares it
/// with the live response to tell a rejected or changed turn from its own.
/// </summary>
public class OnlineGameData
{
	/// <summary>
	/// True when the game was joined from the games list rather than entered by a turn of its own.
	/// </summary>
	public bool joinedFromList;

	public int numberOfActions;

	/// <summary>
	/// 1 won, -1 lost, 0 still being played.
	/// </summary>
	public int winner;

	/// <summary>
	/// 0 while the opponent is to move.
	/// </summary>
	public int eligibleMoveForCurrentUser;

	/// <summary>
	/// NetworkController.currentID when the player made the last move, else 0.
	/// </summary>
	public int lastPlayerId;

	/// <summary>
	/// Copies the live game response; with no online game, the snapshot is cleared. The joined
	/// flag is consumed.
	/// </summary>
	public void Refresh()
	{
		joinedFromList = false;
		GameResponse game = (NetworkController.Instance != null) ? NetworkController.Instance.currentGame : null;
		if (game == null)
		{
			numberOfActions = 0;
			winner = 0;
			eligibleMoveForCurrentUser = 0;
			lastPlayerId = 0;
			return;
		}
		numberOfActions = game.numberOfActions;
		winner = game.winner;
		eligibleMoveForCurrentUser = game.eligibleMoveForCurrentUser;
		lastPlayerId = (eligibleMoveForCurrentUser == 0) ? NetworkController.Instance.currentID : 0;
	}

	public bool IsFinished()
	{
		return winner != 0;
	}

	/// <summary>
	/// True before any action of the game was made.
	/// </summary>
	public bool IsNewGame()
	{
		return numberOfActions == 0;
	}
}

using UnityEngine;

/** GameController monoBehaviour.
  * 
  * The questions other scripts ask about the running match.
  */
public partial class GameController
{
	/**
	 * True while the turn plays on by itself, its actions used up, until it ends on its own
	 */
	private bool isAutoBattle;

	public bool HasAutoBattleStarted()
	{
		return isAutoBattle;
	}

	/**
	 * True while a game scene's controller exists
	 */
	public static bool IsGame()
	{
		return instance != null;
	}

	/**
	 * True while the match is being played
	 */
	public bool IsGamePlay()
	{
		return CurrentGameState == GameState.Playing;
	}

	/**
	 * True once the match is won or lost
	 */
	public bool IsGameOver()
	{
		return CurrentGameState != GameState.Playing;
	}

	/**
	 * True in a hot-seat game, both players on the same device
	 */
	public static bool isHotSeat()
	{
		return gameMode == GameMode.HotSeat;
	}

	public static bool IsTutorial()
	{
		return gameMode == GameMode.Tutorial;
	}

	/**
	 * True when the match starts on the map the game brings with it: an online game, whose map
	 * (and grid, once played) comes from the server; the other modes build theirs at the start
	 */
	public static bool IsSpecialModeOnStart()
	{
		return gameMode == GameMode.Online || IsInOnlineMode();
	}

	/**
	 * True in the modes played from the mission packs: tutorials and challenges
	 */
	public static bool IsGoldpack()
	{
		return gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge;
	}

	/**
	 * True when two people play: online or hot seat
	 */
	public static bool IsMultiplayer()
	{
		return gameMode == GameMode.Online || gameMode == GameMode.HotSeat || IsInOnlineMode();
	}

	/**
	 * True while the other player's turn of an online game is played over the network and not
	 * replayed here: the units stand as the server's board holds them. On the player's own turn and
	 * in a replay they act (walk, attack) on the board.
	 */
	public static bool IsNetworkGame()
	{
		return IsInOnlineMode() && !IsPlayerTurn() && !Instance.IsReplaying();
	}

	/**
	 * True in an online blitz game, played in real time
	 */
	public static bool IsMultiplayerRealTime()
	{
		return IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz;
	}

	public static bool isDevelopment()
	{
		return Debug.isDebugBuild;
	}

	/**
	 * True while the scene of the game is being loaded
	 */
	public bool isLoadingGame
	{
		get
		{
			return SceneLoader.Instance != null && SceneLoader.Instance.IsLoading;
		}
	}

	/**
	 * The half-turn being played: the server's count of actions online, the turn counter offline
	 */
	public int CurrentHalfTurn()
	{
		if (IsInOnlineMode())
		{
			return NetworkController.Instance.currentGame.numberOfActions;
		}
		return numberCurrentTurn;
	}

	/**
	 * Number of abilities and one-shot animations now playing
	 */
	public int GetActiveAnimationsCount()
	{
		return Ability.IsPlayingAbility.Count + (CharacterAnimation.IsPlayingAnimationOnce ? 1 : 0);
	}

	/**
	 * True while an action, ability or one-shot animation is playing
	 */
	public bool IsAnimating()
	{
		return GetActiveAnimationsCount() > 0 || (currentTurn != null && currentTurn.ActionToDo != null && currentTurn.ActionToDo.IsExecuting);
	}

	/**
	 * True while the AI must wait: a replay, a submit, or something still playing
	 */
	public bool IsBusy()
	{
		return isReplaying || gameStateAutomaton.CurrentState is GameSubmitState || isShowingTutorialMessage || IsAnimating();
	}

	/**
	 * True while the AI may act: it is the AI's turn of a match still being played
	 */
	public bool IsAIActive()
	{
		return aiSpawned && IsAITurn && CurrentGameState == GameState.Playing;
	}

	/**
	 * The side to act: the enemy while the AI has actions left in its turn and a unit to act with
	 * (besides its victory units), else the ally
	 */
	public PlayerSide GetActiveSide()
	{
		return IsAITurn && GetActionsLeft() > 0 && BaseUnit.HasUnits(aiTeam) ? PlayerSide.Enemy : PlayerSide.Ally;
	}

	/**
	 * True while the opponent of an online game is to move
	 */
	public bool IsWaitingForOpponent()
	{
		return !IsPlayerTurn();
	}

	/**
	 * Number of cards in the hand of the team to move
	 */
	public int PlayingCardsLength()
	{
		return CurrentDeck != null ? CurrentDeck.GetAllAliveInHandCards().Count : 0;
	}

	/**
	 * True if the hand of the team to move holds a card that is not a unit
	 */
	public bool HasSpellCards()
	{
		return CurrentDeck != null && CurrentDeck.GetAllAliveInHandCards().Exists(card => !card.IsUnit);
	}

	/**
	 * The board is built (GridManager sends GridLoaded once its tiles and units exist): the AI of a
	 * tutorial or challenge is spawned and the first turn is loaded
	 */
	private void OnGridLoaded()
	{
		SpawnAI();
		OnLoadNextTurnHandle();
	}

	/**
	 * The welcome message was closed without its button: the same as accepting it
	 */
	private void CloseWelcomeMessage(GameObject message)
	{
		OnWelcomeMessageAccepted();
		if (message != null)
		{
			Destroy(message);
		}
	}

	/**
	 * A tutorial message was closed
	 */
	private void OnTutorialMessageClosed(GameObject popup)
	{
		isShowingTutorialMessage = false;
		if (popup != null)
		{
			Destroy(popup);
		}
		// A hands message moves its chain on once its popup is closed.
		TutorialMessage closed = handsMessage;
		handsMessage = null;
		if (closed != null && closed.OnComplete != null)
		{
			closed.OnComplete(closed);
		}
	}

	/**
	 * The tutorial hands (or arrow) message being shown, until its popup is closed
	 */
	private TutorialMessage handsMessage;

	/**
	 * Show a tutorial hands (or arrow) message in the teacher popup; closing it calls the message's OnComplete
	 */
	public void ShowHands(TutorialMessage message)
	{
		handsMessage = message;
		ShowTutorialMessage(message);
	}

	/**
	 * The blitz move on the tile was accepted: it is made at once
	 */
	private void OnMoveAccepted(Tile tile)
	{
		SetMoveAccepted(true);
		HideAcceptMovePopup();
		OnTileClick(tile);
	}

	/**
	 * The timeout damage was dealt: the timer runs again, the result is checked and the turn goes on
	 */
	private void OnTimeOutDamageApplied(GameAction gameAction, Callback callback)
	{
		IsTurnTimerPaused = false;
		CheckGameState();
		if (callback != null)
		{
			callback();
		}
	}

	/**
	 * True when an undo takes back only the player's own turn: online, where the opponent's turn
	 * is the server's. The first round then spans the first two half-turns.
	 */
	public bool IsSimpleCardUndo()
	{
		return IsInOnlineMode();
	}

	/**
	 * True while a turn of the match is being played: not replayed, not being submitted
	 */
	public bool IsTurnInProgress()
	{
		return currentTurn != null && CurrentGameState == GameState.Playing && !isReplaying && !(gameStateAutomaton.CurrentState is GameSubmitState);
	}

	/**
	 * Hot seat: the next player has taken the device behind the black screen. The game saved when
	 * the turn was submitted is loaded again, so the next player sees the last turn replayed from
	 * the board it started on, then plays
	 */
	public void ContinueGame()
	{
		if (gameMode == GameMode.HotSeat && CurrentGameState == GameState.Playing)
		{
			SceneLoader.LoadGame();
		}
	}

	/**
	 * True when the opponent is not a second player at this device: an online game or one against the AI
	 */
	public static bool isServerOrOfflineGame()
	{
		return IsInOnlineMode() || (gameMode != GameMode.HotSeat && gameMode != GameMode.None);
	}

	/**
	 * True when the extra-card usage indicators are shown: an online match that allows extra cards
	 */
	public static bool IsExtraCardUsageGlowEnabled()
	{
		return IsInOnlineMode() && NetworkController.Instance.currentGame != null && NetworkController.Instance.currentGame.extraCardsEnabled != 0;
	}

	/**
	 * The hash the server checks a game's deck against: MD5 of the deck's team (the team's base
	 * team when asked) and its card UIDs in ascending order
	 */
	public static string GetDeckHash(int team, System.Collections.Generic.List<Card> cards, bool useBaseTeam)
	{
		TeamConfig config = TeamsConfig.Instance.getTeamById(team);
		int deckTeam = useBaseTeam && config != null ? config.deckId : team;
		System.Collections.Generic.List<int> uids = new System.Collections.Generic.List<int>();
		foreach (Card card in cards)
		{
			uids.Add(card.GetUID());
		}
		uids.Sort();
		return MD5Wrapper.GetHashManaged(deckTeam + "|" + string.Join(",", uids));
	}

	/**
	 * The actions of the turn in progress as JSON text, as a blitz peer replays them
	 */
	public string GetGameText()
	{
		return currentTurn != null ? currentTurn.GetActionsData().toJson() : "[]";
	}

	/**
	 * True when the screen is wider than it is tall
	 */
	public static bool CheckLandscape()
	{
		return Screen.width >= Screen.height;
	}

	/**
	 * True in a tutorial outside its undo step: the tutorial then keeps the undo button to itself
	 */
	public bool allTutorByPass()
	{
		return gameMode == GameMode.Tutorial && (TutorialAI.Instance == null || TutorialAI.Instance.CurrentAction == null || TutorialAI.Instance.CurrentAction.actionUID != GameActionData.UNDO_ACTION_UID);
	}

	/**
	 * True while the tutorial's scripted opponent makes its move
	 */
	public static bool IsTutorialMove()
	{
		return gameMode == GameMode.Tutorial && instance != null && instance.IsAITurn;
	}

	/**
	 * True while the camera must not follow the player's input: a popup is open or a turn is replayed
	 */
	public static bool IsCameraProtect()
	{
		return PopupStack.popupsOpen || (instance != null && instance.isReplaying);
	}

	/**
	 * True once the player has played the first tutorial battle (the tutorial counts as done unless recorded otherwise)
	 */
	public static bool IsTutorialFirstBatleIsPlayed()
	{
		return PlayerPrefsExt.GetInt(Constants.KeyTutorialComplited, 1) >= 1;
	}

	/**
	 * True while the board is rebuilt without being shown: a game loading, or a replay being skipped
	 */
	public bool IsSimulating()
	{
		return isLoadingGame || (isReplaying && SkipReplay);
	}

	/**
	 * True while a tutorial sets its board up, before its welcome message is closed
	 */
	public bool IsTutorialPositioningActive()
	{
		return gameMode == GameMode.Tutorial && TutorialAI.Instance != null && !TutorialAI.Instance.WelcomeMessageClosed;
	}
}

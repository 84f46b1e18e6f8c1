/*
 * Runs one battle from setup to result for the tutorial, challenge, hot-seat, single-player and
 * online modes. Awake picks decks, teams and map by mode. Tile and card clicks become GameActions
 * recorded in the current GameTurn, and turns are stacked in gameTurns so they can be undone.
 * Ending a turn runs a closing PerTurnAction and hands control to a GameSubmitState in the state
 * automaton; its callback OnTurnSubmitted either swaps teams locally or starts polling the server.
 * ReplayTurnCoroutine plays stored or streamed actions with input locked, then saves the grid and
 * opens a fresh turn. Blitz games add a real-time turn timer driven from Update and moves streamed
 * one at a time, and shared flags such as isReplaying, isUndoRequested, SkipReplay and
 * isSurrendering keep these paths in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;

/** GameController monoBehaviour.
  * 
  * Game control.
  */
public partial class GameController : MonoBehaviour
{
	/**
	 * First team deck prefab
	 */
	public Deck deckPrefab1;

	/**
	 * Second team deck prefab
	 */
	public Deck deckPrefab2;

	/**
	 * Effect on win
	 */
	public GameObject winEffect;

	/**
	 * Effect of loss
	 */
	public GameObject lossEffect;

	/**
	 * Music if game is won
	 */
	public AudioClip winMusic;

	/**
	 * Music if game is lost
	 */
	public AudioClip lossMusic;

	/**
	 * Sound of run out of turns
	 */
	public AudioClip runOutOfActionsSound;

	/**
	 * Game mode
	 */
	public static GameMode gameMode;

	/**
	 * Game mode in online.
	 */
	public static OnlineGameMode onlineGameMode;
	/**
	 * Map UID
	 */
	public static int MapUID;

	/**
	 * Game Data
	 */
	public GameData2 gameData2;

	/**
	 * Team1 deck
	 */
	private Deck team1Deck;

	/**
	 * Team2 deck
	 */
	private Deck team2Deck;

	/**
	 * Current team
	 */
	private Team currentTeam;

	/**
	 * Player own team
	 */
	private Team ownTeam;

	/**
	 * Selected unit
	 */
	private BaseUnit selectedUnit;

	/**
	 * Last clicked tile
	 */
	private Tile tileMouseDrag;

	/**
	 * True if the replay was skipped by clicking the last clicked tile again
	 */
	private bool mouseDragStartedOnLastDragged;

	/**
	 * Is first checking of current game running
	 */
	private bool isFirstChecking;

	/**
	 * Is first getting game list running
	 */
	private bool isFirstCheckingGamesList;

	/**
	 * Show error popup if checking of current game failed
	 */
	private bool showErrorOnCheckFail;

	/**
	 * Force checking of current game
	 */
	private bool forceCheckCurrentGame;

	/**
	 * Selected card
	 */
	private Card selectedCard;

	/**
	 * Current game turn
	 */
	private GameTurn currentTurn;

	/**
	 * Instance
	 */
	private static GameController instance;

	/// <summary>
	/// Offline turn counter. OnTurnSubmitted raises it after each successful local submit, a
	/// hot-seat save restores it, and the star formula reads it: for example 3 gives Max(3 - 3/2,
	/// 1) = 2 stars.
	/// </summary>
	public int numberCurrentTurn;

	/**
	 * True while turn actions are replayed
	 */
	private bool isReplaying;

	/**
	 * True while undo is in progress
	 */
	private bool isUndoing;

	/**
	 * True if player surrenders
	 */
	private bool isSurrendering;

	/**
	 * True if opponent actions are not replayed yet
	 */
	private bool opponentActionsNotReplayed;

	/**
	 * True is player want to replay move opponent after player
	 */
	private bool isReplayOpponentAfterMe;

	/**
	 * True while current game is checked on server
	 */
	private bool isCheckingCurrentGame;

	/**
	 * True if a game to join was found while checking current game
	 */
	private bool isBattleWasFound;

	/**
	 * Victory popup
	 */
	private GameObject victoryObject;

	/**
	 * Lose popup
	 */
	private GameObject loseObject;

	/**
	 * Current game state
	 */
	private GameState currentGameState;

	/**
	 * Skip replay
	 */
	private bool isSkipReplay;

	/**
	 * The running ReplayTurnCoroutine, so that a surrender can stop it
	 */
	private Coroutine replayCoroutine;

	/**
	 * True if undo was requested
	 */
	private bool isUndoRequested;

	/**
	 * Game to join
	 */
	private GameReference currentGameReference;

	/// <summary>
	/// When non-empty, CanSelectCard limits cards to this list. With AllowCardSelection true only
	/// listed UIDs pass; with it false only unlisted ones pass.
	/// </summary>
	[HideInInspector]
	public int[] cardSelectionUIDs;

	/// <summary>
	/// Same filter as cardSelectionUIDs, applied in SelectTile to unit identifiers. A tile with no
	/// unit counts as not listed.
	/// </summary>
	[HideInInspector]
	public string[] unitSelectionIdentifiers;

	/// <summary>
	/// Holds the current game state; Update advances it each unpaused frame. While it holds a
	/// GameSubmitState, input, undo, skip and ending the turn are blocked.
	/// </summary>
	private FiniteStateAutomaton gameStateAutomaton;

	/**
	 * True while tutorial message is going to be shown
	 */
	private bool isShowingTutorialMessage;

	/**
	 * True if AI was spawned
	 */
	private bool aiSpawned;

	/**
	 * time from action to action.
	 */
	private float turnTimer;

	/**
	 * Last time when turn timer was updated
	 */
	private float lastTimerUpdateTime;

	/// <summary>
	/// Set by StartTurnTimer and cleared when a turn is submitted or respawned. The TurnTimer
	/// setter only broadcasts and saves seconds while this is true.
	/// </summary>
	private bool isTurnTimerStarted;

	/// <summary>
	/// While true, CheckTurnTimer stops subtracting elapsed time. CheckTurnTimer sets it while a
	/// submit waits for the server, and TimeOutDamageCoroutine sets it before applying time-out
	/// damage.
	/// </summary>
	private bool isTurnTimerPaused;

	/// <summary>
	/// Enables GetMinimumHelth; while false that method returns 0.
	/// </summary>
	public bool needLimitingMinHelth;

	/// <summary>
	/// Prefab shown by OnGetDallyQuests when at least one quest is below its target.
	/// </summary>
	public GameObject dailyQuestsPopup;

	/// <summary>
	/// Prefab for the completed-quests popup; ShowCompletedDailyQuests creates it once and parents
	/// it under this controller.
	/// </summary>
	public GameObject dailyQuestsCompleatedPopup;

	/// <summary>
	/// Reused while still active in the hierarchy, so repeated completion events refresh one popup
	/// rather than stacking copies.
	/// </summary>
	private GameObject completedDailyQuestsPopup;

	/**
	 * Index of last received blitz move
	 */
	private int lastReceivedMoveIndex;

	/**
	 * True if real time turn of opponent is finished
	 */
	private bool isRealTimeTurnFinished;

	/// <summary>
	/// True while blitz opponent moves are replayed as they arrive. StartCheckingGames or
	/// CheckRealTimeReplay set it, and ReplayTurnCoroutine clears it near its end.
	/// </summary>
	private bool isRealTimeReplaying;

	/// <summary>
	/// Prefab used by both ShowAcceptMovePopup overloads.
	/// </summary>
	public GameObject acceptMovePopup;

	/**
	 * True while waiting for moves from server
	 */
	private bool isWaitingForMoves;

	/**
	 * True if moves were received from server
	 */
	private bool movesReceived;

	/// <summary>
	/// True while the player's own blitz moves, queued from the server, are replayed before the
	/// timer starts. Such a replay skips the per-turn actions, the team swap and the map save.
	/// </summary>
	private bool isMyActionsReplay;

	/**
	 * True if player accepted the move
	 */
	private bool isMoveAccepted;

	/// <summary>
	/// At most one confirmation popup exists; each Show call and HideAcceptMovePopup destroy the
	/// previous one first.
	/// </summary>
	private GameObject acceptMovePopupInstance;

	/**
	 * Count of actions used in challenge
	 */
	private int usedActionsCount;

	/// <summary>
	/// Communication-error popup opened by OnCheckCurrentGameFailed; the next successful response
	/// closes it through PopupStack.
	/// </summary>
	private GameObject errorPopup;

	/// <summary>
	/// Backing flag for IsPause. OnDisable restores Time.timeScale to 1 if the scene is left while
	/// paused.
	/// </summary>
	private bool isPaused;

	/// <summary>
	/// Backing field of countUsedExtraCard. Awake resets it to 0, and so does a replay that saves
	/// the map.
	/// </summary>
	private int extraCardCount;

	/**
	 * Current game map
	 */
	private Map currentMap;

	/**
	 * Game turns stack
	 */
	private Stack<GameTurn> gameTurns = new Stack<GameTurn>(0);

	/// <summary>
	/// Local snapshot of the online game. OnCurrentGameChecked compares its numberOfActions, winner
	/// and lastPlayerId with NetworkController's copy to find out what changed, and Refresh
	/// re-syncs it.
	/// </summary>
	private OnlineGameData onlineGameData = new OnlineGameData();

	/**
	 * If true cards can be selected
	 */
	private bool allowCardSelection = true;

	/**
	 * If true units can be selected
	 */
	private bool allowUnitSelection = true;

	/**
	 * Team of AI
	 */
	private Team aiTeam = Team.NONE;

	/**
	 * Minimum HP, which unit must keep.
	 */
	private int minimumHelth = 100;

	/**
	 * Move data to replay
	 */
	private List<GameActionData> moveDataList = new List<GameActionData>();

	/// <summary>
	/// Hint progress for challenges, read from and written to PlayerPrefs as JSON under
	/// ChallengesInfoKey and matched by MapUID.
	/// </summary>
	private List<HintsInfo> hintsInfoes = new List<HintsInfo>();

	/// <summary>
	/// Fallback scene for GetCurrentSceneName when no map-specific scene name is found.
	/// </summary>
	public static string defaultScene = SceneLoader.SCENE_GAME;
	/// <summary>
	/// Static team or deck ids. Challenge data, SpawnOnlineGame or LoadGame overwrite them, and as
	/// statics they keep their last values across scene loads.
	/// </summary>
	public static int TeamId1 = 1;
	public static int TeamId2 = 2;

	public int countUsedExtraCard
	{
		get
		{
			return extraCardCount;
		}
		set
		{
			extraCardCount = value;
		}
	}

	/// <summary>
	/// Assigning a different deck destroys the old one and parents the new one under this
	/// controller. Assigning the deck already held does nothing.
	/// </summary>
	private Deck Deck1
	{
		get
		{
			return team1Deck;
		}
		set
		{
			if (team1Deck != value)
			{
				if (team1Deck != null)
				{
					team1Deck.DestroyDeck();
				}
				team1Deck = value;
				team1Deck.transform.parent = transform;
			}
		}
	}
	private Deck Deck2
	{
		get
		{
			return team2Deck;
		}
		set
		{
			if (team2Deck != value)
			{
				if (team2Deck != null)
				{
					team2Deck.DestroyDeck();
				}
				team2Deck = value;
				team2Deck.transform.parent = transform;
			}
		}
	}
	/// <summary>
	/// Chooses by currentTeam: TEAM_1 maps to Deck1 and any other value to Deck2. OpponentsDeck
	/// below is the mirror image.
	/// </summary>
	public Deck CurrentDeck
	{
		get
		{
			return (currentTeam == Team.TEAM_1) ? Deck1 : Deck2;
		}
	}
	public Deck OpponentsDeck
	{
		get
		{
			return (currentTeam == Team.TEAM_1) ? Deck2 : Deck1;
		}
	}
	public Team CurrentTeam
	{
		get
		{
			return currentTeam;
		}
	}
	public Team OpponentsTeam
	{
		get
		{
			// Any value other than TEAM_1, including NONE, maps to TEAM_1.
			return (currentTeam == Team.TEAM_1) ? Team.TEAM_2 : Team.TEAM_1;
		}
	}
	public Team OwnTeam
	{
		get
		{
			return ownTeam;
		}
	}
	public BaseUnit SelectedUnit
	{
		get
		{
			return selectedUnit;
		}
	}
	public bool IsFirstChecking
	{
		get
		{
			// True while either the first current-game check or the first games-list check is
			// still pending.
			return isFirstChecking || isFirstCheckingGamesList;
		}
	}
	public bool IsFirstCheckingGamesList
	{
		get
		{
			return isFirstCheckingGamesList;
		}
	}
	public Card SelectedCard
	{
		get
		{
			return selectedCard;
		}
		set
		{
			// Steps run in this order: hide the accept popup, then clear the old card's highlight
			// and view, then show the new card. OnDeselectCardR fires only when the selection is
			// cleared to null, and OnSelectedCardChange fires last even when the new value is
			// null.
			if (value != selectedCard)
			{
				HideAcceptMovePopup();
				if (selectedCard != null)
				{
					OnCardDeselected(selectedCard);
					EventController.SendMessage<Card>(EventNames.OnDeselectCard, selectedCard);
					if (value == null) EventController.SendMessage<Card>(EventNames.OnDeselectCardR, selectedCard);
				}
				selectedCard = value;
				if (selectedCard != null)
				{
					OnCardSelected(selectedCard);
					EventController.SendMessage<Card>(EventNames.OnSelectCard, selectedCard);
				}
				EventController.SendMessage<Card>(EventNames.OnSelectedCardChange, selectedCard);
			}
		}
	}
	public GameTurn CurrentTurn
	{
		get
		{
			return currentTurn;
		}
	}

	internal static string GetTypeTag()
	{
		return Tags.GAME_CONTROLLER;
	}

	public static GameController Instance
	{
		get
		{
			return instance;
		}
	}

	public Map CurrentMap
	{
		get
		{
			return currentMap;
		}
		set
		{
			currentMap = value;
		}
	}

	public bool IsPerTurnEndActionDoing
	{
		// True only while EndTurn runs the closing PerTurnAction in modes other than challenge and
		// tutorial.
		get;
		private set;
	}

	private bool IsUndoing
	{
		get
		{
			return isUndoing;
		}
		set
		{
			// BaseUnit.UnSetLast runs only on the transition out of undo, not on every assignment.
			if (isUndoing != value)
			{
				isUndoing = value;
				if (!isUndoing)
				{
					BaseUnit.UnSetLast();
				}
			}
		}
	}

	public bool ReplayOpponentAfterMe
	{
		get
		{
			return isReplayOpponentAfterMe;
		}
	}

	public GameState CurrentGameState
	{
		get
		{
			return currentGameState;
		}
		private set
		{
			// The change event fires only on a real change. Returning to Playing, for example
			// after an undo of a finished game, removes the win or loss effects and music through
			// ResetBattleResult.
			if (currentGameState != value)
			{
				currentGameState = value;
				EventController.SendMessage<GameState>(EventNames.OnCurrentGameStateChange, currentGameState);
				if (value == GameState.Playing)
				{
					ResetBattleResult();
				}
			}
		}
	}

	public bool SkipReplay
	{
		get
		{
			return isSkipReplay;
		}
		set
		{
			isSkipReplay = value;
		}
	}

	public bool AllowCardSelection
	{
		get
		{
			// In tutorials the TutorialAI decides, and values stored through the setter are
			// ignored. AllowUnitSelection below follows the same rule.
			if (gameMode == GameMode.Tutorial)
			{
				return TutorialAI.Instance.CanUseAnyCard;
			}
			return allowCardSelection;
		}
		set
		{
			allowCardSelection = value;
		}
	}

	public bool AllowUnitSelection
	{
		get
		{
			if (gameMode == GameMode.Tutorial)
			{
				return TutorialAI.Instance.CanUseAnyUnit;
			}
			return allowUnitSelection;
		}
		set
		{
			allowUnitSelection = value;
		}
	}

	/**
	 * True if now AI is turning
	 */
	public bool IsAITurn
	{
		get
		{
			// aiTeam stays Team.NONE unless Awake set it from tutorial or challenge data.
			return aiTeam == CurrentTeam;
		}
	}

	/**
	 * Number of game turns
	 */
	public int GetTurnsCount()
	{
		// StartNextTurn treats a count of 0 in challenge and tutorial as the first turn and shows
		// the intro popups.
		return gameTurns.Count;
	}

	/**
	 * Number of actions next team can do.
	 */
	public int GetNumberOfActionsNextTeamCanDo()
	{
		// Online, returns the server's numberOfActions, minus one while the opponent's actions are
		// still waiting to be replayed. Hot seat, challenge and tutorial return numberCurrentTurn;
		// other modes return -1.
		if (IsInOnlineMode())
		{
			if (!opponentActionsNotReplayed)
			{
				return NetworkController.Instance.currentGame.numberOfActions;
			}
			return NetworkController.Instance.currentGame.numberOfActions - 1;
		}
		if (gameMode == GameMode.HotSeat || gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial)
		{
			return numberCurrentTurn;
		}
		return -1;
	}

	public float TurnTimer
	{
		get
		{
			return turnTimer;
		}
		private set
		{
			// Negative values are clamped to 0, so the timer can reach 0 but not go below it.
			value = Mathf.Max(0f, value);
			if (value != turnTimer)
			{
				// Whole-second comparison by truncation. For example, going from 10.3 to 9.8
				// changes the second from 10 to 9, while 9.8 to 9.1 does not, so events and
				// time-out checks run at most once per second.
				bool secondsChanged = (int)turnTimer != (int)value;
				// Read before the assignment because GameTimeLeft is derived from TurnTimer
				// through TurnTimeUsed.
				int oldGameTimeLeft = GameTimeLeft;
				turnTimer = value;

				if (secondsChanged)
				{
					if (isTurnTimerStarted)
					{
						if (IsPlayerTurn() && CurrentGameState == GameState.Playing)
						{
							// Saves the remaining seconds so StartTurnTimer can restore them after
							// a reload of the same turn.
							PlayerPrefsExt.SetInt(PPConst.humiliationModeTurnTimer, (int)TurnTimer);
						}
						EventController.SendMessage<int>(EventNames.OnTurnTimerChanged, (int)turnTimer);
					}

					// Game time ran out on this tick with at least 2 seconds of turn time left, so
					// only time-out damage is applied and the turn goes on. With under 2 seconds
					// left, the damage is followed by ending the turn. When the turn timer itself
					// reaches 0, the turn is ended. Outside blitz GameTimeLeft stays 0, so only
					// the last branch can run.
					if (GameTimeLeft == 0 && oldGameTimeLeft > 0 && turnTimer >= 2f)
					{
						PerformTimeOutSkipActionCheck(null);
					}
					else if (GameTimeLeft == 0 && oldGameTimeLeft > 0 && turnTimer < 2f)
					{
						PerformTimeOutSkipActionCheck(PerformTimeOutSkipAction);
					}
					else if ((int)turnTimer == 0)
					{
						PerformTimeOutSkipAction();
					}
				}
			}
		}
	}

	public bool IsTurnTimerStarted
	{
		get
		{
			return isTurnTimerStarted;
		}
	}
	public bool IsTurnTimerPaused
	{
		get
		{
			return isTurnTimerPaused;
		}
		set
		{
			isTurnTimerPaused = value;
			EventController.SendMessage<bool>(EventNames.OnTurnTimerPausedChanged, isTurnTimerPaused);
		}
	}

	/**
	 * Get minimum HP, which unit must keep.
	 */
	public int GetMinimumHelth(int _helth)
	{
		// Both limits set: the higher of the floor and health minus the limit; for example floor
		// 20, limit 50, health 120 gives Max(20, 70) = 70. Floor only: the floor. Limit only:
		// health minus the limit, clamped to 0..health, so health 30 with limit 50 gives 0.
		// Neither: minimumHelth (100).
		if (needLimitingMinHelth)
		{
			if (NetworkController.Instance.currentGame.limitedMinimumHitpointsWhenPercentage != 0 && NetworkController.Instance.currentGame.limitedMinimumHitpoints != 0)
			{
				return Mathf.Max(NetworkController.Instance.currentGame.limitedMinimumHitpointsWhenPercentage, _helth - NetworkController.Instance.currentGame.limitedMinimumHitpoints);
			}
			if (NetworkController.Instance.currentGame.limitedMinimumHitpointsWhenPercentage != 0 && NetworkController.Instance.currentGame.limitedMinimumHitpoints == 0)
			{
				return NetworkController.Instance.currentGame.limitedMinimumHitpointsWhenPercentage;
			}
			if (NetworkController.Instance.currentGame.limitedMinimumHitpointsWhenPercentage == 0 && NetworkController.Instance.currentGame.limitedMinimumHitpoints != 0)
			{
				return Mathf.Clamp(_helth - NetworkController.Instance.currentGame.limitedMinimumHitpoints, 0, _helth);
			}
			if (NetworkController.Instance.currentGame.limitedMinimumHitpointsWhenPercentage == 0 && NetworkController.Instance.currentGame.limitedMinimumHitpoints == 0)
			{
				return minimumHelth;
			}
			return 0;
		}
		return 0;
	}

	/**
	 * Time turn of timer used.
	 */
	public int TurnTimeUsed
	{
		get
		{
			// Turn time used is the turn maximum minus the timer clamped to 0..maximum. With a
			// maximum of 60, a timer of 65 (including the offset) gives 0 used and a timer of 45
			// gives 15.
			return NetworkController.Instance.currentGame.maximumTimePerTurn - (int)Mathf.Clamp(TurnTimer, 0f, (float)NetworkController.Instance.currentGame.maximumTimePerTurn);
		}
	}

	/**
	 * Game time left.
	 */
	public int GameTimeLeft
	{
		get
		{
			if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz)
			{
				// Blitz only: the total time limit minus the time used this turn, floored at 0.
				// With a limit of 30 and a maximum of 60, a timer of 31 leaves 1 and a timer of 30
				// leaves 0. Every other mode gets 0.
				return Math.Max(0, NetworkController.Instance.currentGame.totalTimeLimit - TurnTimeUsed);
			}
			return 0;
		}
	}

	/**
	 * Determines if the current turn replays own actions
	 */
	public bool IsMyActionsReplay
	{
		get
		{
			return isMyActionsReplay;
		}
	}

	/**
	 * Determines if actions of blitz game are replayed in real time
	 */
	public bool IsRealTimeReplaying
	{
		get
		{
			return isRealTimeReplaying;
		}
	}

	private void SetMoveAccepted(bool accepted)
	{
		isMoveAccepted = accepted;
	}

	/**
	 * True if move doesn't need confirmation or was accepted
	 */
	private bool IsMoveAccepted()
	{
		// True when the accept-move form is turned off in GameSettings, otherwise only after the
		// player confirmed through the popup.
		return !GameSettings.Instance.showAcceptMoveForm || isMoveAccepted;
	}

	/// <summary>
	/// Setup order matters. The tutorial or challenge block fills TeamId1 and TeamId2 before decks
	/// are built, and the online check then overrides gameMode whenever NetworkController holds a
	/// current game, before the mode switch below picks how to spawn.
	/// </summary>
	private void Awake()
	{
		// Init timer
		TurnTimer = 0f;

		countUsedExtraCard = 0;
		//Time start
		float startTime = Time.realtimeSinceStartup;

		isShowingTutorialMessage = false;

		// The automaton is created before CurrentGameState is set, and instance is assigned before
		// any mode-specific spawning runs.
		gameStateAutomaton = new FiniteStateAutomaton(this);
		CurrentGameState = GameState.Playing;
		CurrentMap = new Map();
		instance = this;

		SkipReplay = false;
		isUndoRequested = false;
		lastTimerUpdateTime = Time.realtimeSinceStartup;

		//Check the game mode.
		if (gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge)
		{
			Challenge challengeByUID = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID);
			// A challenge whose mission type is Tutorial uses the challenge's data; otherwise a
			// tutorial takes its data from the tutorials config. In both cases the AI team and the
			// starting team come from that data.
			if (gameMode == GameMode.Tutorial || (challengeByUID != null && challengeByUID.MissionType == TypeOfMission.Tutorial))
			{
				gameData2 = (challengeByUID != null && challengeByUID.MissionType == TypeOfMission.Tutorial) ? challengeByUID.gameData2 : TutorialsConfigCacheManager.Instance.GetTutorialByUID(MapUID).gameData2;
				aiTeam = gameData2.aiTeam;
				currentTeam = gameData2.teamTurn;
				gameData2.Init();
			}
			else if (gameMode == GameMode.Challenge)
			{
				// Plain challenges put the AI on TEAM_2; the turn order is left as it was.
				aiTeam = Team.TEAM_2;
				gameData2 = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID).gameData2;
				if (MapUID == 101)
				{
					KontagentEventTracker.Instance.Track("first_challenge_choosen", new object[] {"first_challenge"});
				}
				gameData2.Init();
			}
			TeamId1 = gameData2.teamId1;
			TeamId2 = gameData2.teamId2;
			// Team 1 gets the deck built from the level data, and team 2 gets the stock prefab for
			// TeamId2.
			Deck1 = gameData2.CreateDeck();
			Deck2 = Deck.GetDeckPrefabForTeam(TeamId2);
		}

		if (IsInOnlineMode())
		{
			// Blitz is chosen by the current game reference's flag; otherwise the online sub-mode
			// is None.
			gameMode = GameMode.Online;
			onlineGameMode = OnlineGameMode.None;
			if (NetworkController.Instance.Current != null && NetworkController.Instance.Current.blitz)
			{
				onlineGameMode = OnlineGameMode.Blitz;
			}
			onlineGameData.Refresh();
		}

		if (gameMode == GameMode.HotSeat)
		{
			LoadHotSeatGame();
		}
		else if (gameMode == GameMode.SinglePlayer)
		{
			DebugUtils.Log("SinglePlayer mode");

			Deck1 = Deck.InstantiateDeckForTeam(deckPrefab1, TeamId1);
			Deck2 = Deck.InstantiateDeckForTeam(deckPrefab2, TeamId2);
		}
		else if (gameMode == GameMode.Online)
		{
			DebugUtils.Log("Online mode");
			SpawnOnlineGame(false);
		}
		AchievementsController.InitNewGame();
		// Calculate init time for debug
		DebugUtils.Log("GameController Load: " + (Time.realtimeSinceStartup - startTime));
	}

	/**
	 * Spawn AI for tutorial or challenge game
	 */
	private void SpawnAI()
	{
		if (aiSpawned)
		{
			return;
		}
		aiSpawned = true;

		if (aiTeam != Team.NONE)
		{
			if (gameMode == GameMode.Challenge)
			{
				if (gameObject.GetComponent<AISimple>() == null)
				{
					gameObject.AddComponent<AISimple>();
				}
			}
			else if (gameMode == GameMode.Tutorial && gameObject.GetComponent<TutorialAI>() == null)
			{
				gameObject.AddComponent<TutorialAI>();
			}
		}
	}

	public static string GetCurrentSceneName()
	{
		// Static and read before the battle scene loads. Tutorials without a matching challenge
		// use the tutorial config's scene, while challenges and challenge-backed tutorials use the
		// challenge's scene.
		string levelName = defaultScene;
		
		if (gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial)
		{
			Challenge challengeByUID = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID);
			if (gameMode == GameMode.Tutorial && challengeByUID == null)
			{
				levelName = TutorialsConfigCacheManager.Instance.GetTutorialByUID(MapUID).gameData2.sceneName;
			}
			else if (gameMode == GameMode.Challenge || challengeByUID != null)
			{
				levelName = challengeByUID.gameData2.sceneName;
			}
		}
		else
		{
			if (gameMode == GameMode.Online || IsInOnlineMode())
			{
				// The map JSON may fail to parse; the ids then default to 0 and the environment
				// lookup uses those ids.
				Map map = MiniJsonExtensions.toObject<Map>(NetworkController.Instance.currentGame.currentRoundDataMap);
				int mapUid = (map != null) ? map.idMapInfo : 0;
				int visualUid = (map != null) ? map.idMapEnvironment : 0;

				MapEnvironment env = GameMapCacheManager.Instance.GetMapConfigByUID(mapUid).GetMapEnvironment(visualUid);
				if (env != null)
				{
					levelName = env.prefabName;
				}
			}
			else if (gameMode == GameMode.HotSeat)
			{
				// Hot seat reads the scene from the saved GameData; with no save the default scene
				// stays.
				string gameReplay = PlayerPrefsExt.GetString(PPConst.GameData, null);
				
				if (!String.IsNullOrEmpty(gameReplay))
				{
					Map map = MiniJsonExtensions.toObject<GameData>(gameReplay).CurrentMap;
					int mapUid = (map != null) ? map.idMapInfo : 0;
					int visualUid = (map != null) ? map.idMapEnvironment : 0;
					
					levelName = GameMapCacheManager.Instance.GetMapConfigByUID(mapUid).GetMapEnvironment(visualUid).prefabName;
				}
			}
		}
		
		if (String.IsNullOrEmpty(levelName))
		{
			levelName = defaultScene;
		}
		return levelName;
	}

	/** OnEnable
	 * 
	 * Subscribe delegates
	 */
	private void OnEnable()
	{
		// Replay, undo and surrender flags are reset on each enable before the handlers are
		// attached.
		isReplaying = false;
		IsUndoing = false;
		isSurrendering = false;

		// Each AddEvent here is paired with a RemoveEvent in OnDisable. OnViralitiPopupClosed and
		// the current-game check events are attached elsewhere, at run time.
		EventController.AddEvent<Tile>(EventNames.OnUnitSelect, OnTileClick);
		EventController.AddEvent<Tile>(EventNames.OnUnitMove, OnTileDragEnd);
		EventController.AddEvent<Tile>(EventNames.OnUnitMouseOver, OnTileLongPress);
		EventController.AddEvent(EventNames.OnUnitMouseExit, ResetSelection);
		EventController.AddEvent<Card>(EventNames.OnCardSelect, OnCardClick);
		EventController.AddEvent<GameReference[]>(EventNames.OnGameListReceived, OnGamesList);
		EventController.AddEvent(EventNames.OnGameWasCheked, OnCurrentGameChecked);
		EventController.AddEvent(EventNames.OnInterstitialClosed, MoveSelectedCardToDeck);
		EventController.AddEvent<BaseUnit>(EventNames.OnUnitDying, OnUnitDying);
		EventController.AddEvent<GameAction>(EventNames.OnGameActionApplied, OnGameActionApplied);
		EventController.AddEvent(EventNames.OnModeratorGive, StopTutorialMessage);
		EventController.AddEvent<GameSubmitState.SubmitStatus>(EventNames.OnActionsSubmitEnd, OnActionsSubmit);
		EventController.AddEvent(EventNames.OnActionRandomizeFirstTurnEnd, SpawnAI);
		EventController.AddEvent<Card>(EventNames.OnUnitDie, OnCardReturnedToDeck);
		EventController.AddEvent(EventNames.OnLoadNextTurn, OnLoadNextTurnHandle);
		EventController.AddEvent(EventNames.GridLoaded, OnGridLoaded);
		EventController.AddEvent(EventNames.OnSelectCellArrow, OnGamesListChecked);
		EventController.AddEvent(EventNames.OnInterstitialLoadFinished, OnTurnRejected);
		EventController.AddEvent(EventNames.OnShowCustomAd, ReloadOnlineGame);
		EventController.AddEvent(EventNames.OnDailyQuestsCompleted, ShowCompletedDailyQuests);
		EventController.AddEvent<DailyQuestsResponse>(EventNames.OnGetDallyQuests, OnGetDallyQuests);
		EventController.AddEvent<GameAction>(EventNames.OnReplayAction, OnGameActionExecuted);
		EventController.AddEvent<MoveBlitzResponce>(EventNames.OnMoveBlitzResponseReceive, OnMoveBlitzResponseReceive);
		EventController.AddEvent<GameResponse>(EventNames.OnGameResponseReceived, OnGameResponse);
		EventController.AddEvent(EventNames.OnForceDamageReplayed, RestartGameState);
	}

	/** OnDisable
	 * 
	 * Unsubscribe delegates
	 */
	private void OnDisable()
	{
		EventController.RemoveEvent<Tile>(EventNames.OnUnitSelect, OnTileClick);
		EventController.RemoveEvent<Tile>(EventNames.OnUnitMove, OnTileDragEnd);
		EventController.RemoveEvent<Tile>(EventNames.OnUnitMouseOver, OnTileLongPress);
		EventController.RemoveEvent(EventNames.OnUnitMouseExit, ResetSelection);
		EventController.RemoveEvent<Card>(EventNames.OnCardSelect, OnCardClick);
		EventController.RemoveEvent<GameReference[]>(EventNames.OnGameListReceived, OnGamesList);
		EventController.RemoveEvent(EventNames.OnGameWasCheked, OnCurrentGameChecked);
		EventController.RemoveEvent(EventNames.OnInterstitialClosed, MoveSelectedCardToDeck);
		EventController.RemoveEvent<BaseUnit>(EventNames.OnUnitDying, OnUnitDying);
		EventController.RemoveEvent<GameAction>(EventNames.OnGameActionApplied, OnGameActionApplied);
		EventController.RemoveEvent(EventNames.OnModeratorGive, StopTutorialMessage);
		EventController.RemoveEvent<GameSubmitState.SubmitStatus>(EventNames.OnActionsSubmitEnd, OnActionsSubmit);
		EventController.RemoveEvent(EventNames.OnActionRandomizeFirstTurnEnd, SpawnAI);
		EventController.RemoveEvent<Card>(EventNames.OnUnitDie, OnCardReturnedToDeck);
		EventController.RemoveEvent(EventNames.OnLoadNextTurn, OnLoadNextTurnHandle);
		EventController.RemoveEvent(EventNames.GridLoaded, OnGridLoaded);
		EventController.RemoveEvent(EventNames.OnSelectCellArrow, OnGamesListChecked);
		EventController.RemoveEvent(EventNames.OnInterstitialLoadFinished, OnTurnRejected);
		EventController.RemoveEvent(EventNames.OnShowCustomAd, ReloadOnlineGame);
		EventController.RemoveEvent(EventNames.OnDailyQuestsCompleted, ShowCompletedDailyQuests);
		EventController.RemoveEvent<DailyQuestsResponse>(EventNames.OnGetDallyQuests, OnGetDallyQuests);
		EventController.RemoveEvent<GameAction>(EventNames.OnReplayAction, OnGameActionExecuted);
		EventController.RemoveEvent<MoveBlitzResponce>(EventNames.OnMoveBlitzResponseReceive, OnMoveBlitzResponseReceive);
		EventController.RemoveEvent<GameResponse>(EventNames.OnGameResponseReceived, OnGameResponse);
		EventController.RemoveEvent(EventNames.OnForceDamageReplayed, RestartGameState);

		// Time.timeScale is global, so a paused game must be unfrozen before the scene goes away.
		if (isPaused)
		{
			Time.timeScale = 1f;
		}
		BaseUnit.ResetUIDs();
		if (gameMode == GameMode.Challenge)
		{
			// The stored list is reloaded before merging, so progress saved by IM_ShowStartHints
			// during this game is kept. Actions used this game are added to the entry for MapUID,
			// or a new entry with step -1 is appended.
			hintsInfoes = MiniJsonExtensions.toList<HintsInfo>(MiniJSON.jsonDecode(PlayerPrefsExt.GetString(PPConst.ChallengesInfoKey)) as ArrayList);
			HintsInfo hintsInfo = null;
			if (this.hintsInfoes != null)
			{
				hintsInfo = this.hintsInfoes.Find(hif => hif.uid == MapUID);
			}
			if (hintsInfo != null)
			{
				hintsInfo.count += usedActionsCount;
			}
			else if (this.hintsInfoes != null)
			{
				this.hintsInfoes.Add(new HintsInfo(MapUID, usedActionsCount, -1));
			}
			PlayerPrefsExt.SetString(PPConst.ChallengesInfoKey, MiniJSON.jsonEncode(this.hintsInfoes));
			PlayerPrefsExt.Save();
		}
	}
	
	/// <summary>
	/// Resets state of game state automaton
	/// </summary>
	private void RestartGameState()
	{
		// Runs on OnForceDamageReplayed and drops whatever state the automaton held.
		gameStateAutomaton.SetState(null);
	}

	/** OnDestroy
	 * 
	 * Destroy
	 */
	private void OnDestroy()
	{
		// The handler is attached only by OnCurrentGameChecked, so the key is checked before
		// removing it.
		if (EventController.events.ContainsKey(EventNames.OnViralitiPopupClosed))
		{
			EventController.RemoveEvent(EventNames.OnViralitiPopupClosed, OnViralitiPopupClosed);
		}
		instance = null;
		HelpController.isHelpActive = false;

		//Clear all static things
		ClearAllStatics();
		PlayerPrefsExt.Save();
		AvatarsConfig.Instance.ClearAvatarsSpritesMap();
	}

	/**
	 * Select unit
	 */
	private void SelectUnit(BaseUnit unit)
	{
		// A null unit leaves the current selection as it is.
		if (unit == null)
			return;
		selectedUnit = unit;
		selectedUnit.IsSelected = true;
		GridManager.Instance.HighlightAbilities(selectedUnit);
	}

	/**
	 * Deselect unit
	 */
	public void DeselectUnit()
	{
		if (selectedUnit != null)
		{
			// Deselecting also hides a pending accept-move popup and clears the grid highlights.
			HideAcceptMovePopup();
			GridManager.Instance.ResetSelecting();

			selectedUnit.IsSelected = false;
			selectedUnit = null;
		}
	}

	/**
	 * Surrender: the game is lost and the turn is ended
	 */
	public void Surrender()
	{
		// Ignored while a turn is already being submitted.
		if (gameStateAutomaton.CurrentState is GameSubmitState)
		{
			return;
		}

		isSurrendering = true;

		// A running replay or skippable action is skipped first. isSurrendering stays true, and
		// ReplayTurnCoroutine calls Surrender again when it finishes. Blitz real-time replays are
		// not skipped: the turn ends at once, because CanEndTurn allows a surrender during one.
		if ((IsReplaying() || CanSkipAction()) && !isRealTimeReplaying)
		{
			SkipReplay = true;
			return;
		}
		CurrentGameState = GameState.Lost;
		EndTurn();
	}

	/**
	 * Request undo of the turn
	 */
	public void UndoMove()
	{
		// Only records the request; LateUpdate runs Undo once CanUndo allows it. Skipping a
		// running replay lets ReplayTurnCoroutine stop at its isUndoRequested check.
		if (!isUndoRequested)
		{
			StopCheckingGames();
			DeselectUnit();
			SelectedCard = null;
			// No request is recorded while the opponent's actions are queued to replay after the
			// player's.
			if (!isReplayOpponentAfterMe)
			{
				isUndoRequested = true;
			}

			if (isReplaying)
			{
				SkipReplay = true;
			}
		}
	}

	/**
	 * Undo the turn
	 */
	private void Undo()
	{
		if (!CanUndo())
		{
			return;
		}
		if (gameMode == GameMode.Challenge)
		{
			HUD.Instance.UpdateExtraCardsState();
		}
		StopCheckingGames();
		isUndoRequested = false;
		IsUndoing = true;
		// Pops the current turn and, if one remains, the previous turn too, then restarts through
		// StartNextTurn. With turns A then B on the stack, both are undone and a new turn is
		// pushed; with only B, OnHaveNotActionsForUndo is sent instead.
		gameTurns.Peek().Undo();
		gameTurns.Pop();
		if (gameTurns.Count > 0)
		{
			// isReplaying is raised so OnUnitDying does not re-check the game state while units
			// come back.
			isReplaying = true;
			gameTurns.Peek().Undo();
			gameTurns.Pop();
			isReplaying = false;
		}
		else
		{
			EventController.SendMessage(EventNames.OnHaveNotActionsForUndo);
		}
		EventController.SendMessage(EventNames.OnCanNotUndo);
		IsUndoing = false;
		SkipReplay = false;
		// A finished game becomes Playing again, which also removes the win or loss effects.
		if (CurrentGameState == GameState.Lost || CurrentGameState == GameState.Won)
		{
			CurrentGameState = GameState.Playing;
		}
		StartNextTurn();
	}

	/**
	 * Update
	 */
	private void Update()
	{
		// The turn timer uses real time and runs even while paused, so a blitz clock keeps
		// counting during a pause.
		CheckTurnTimer();
		if (isPaused)
		{
			// A submit waiting on the server closes the pause popup so the result can be shown.
			if (IsGameActionAwaitServer())
			{
				HUD.Instance.SM_HidePausePopup();
			}
			return;
		}
		gameStateAutomaton.Update();
	}
	
	private void LateUpdate()
	{
		if (isPaused)
		{
			return;
		}
		// Runs after the frame's Updates, so the undo sees actions and abilities that finished
		// this frame.
		if (CanUndo())
		{
			Undo();
		}
	}

	/**
	 * Select, move or attack with unit on clicked tile
	 */
	private void SelectTile(Tile tile)
	{
		BaseUnit unit = tile.GetUnit();
		//Checks if in the list of tutorial cells. Otherwise return;
		if (unitSelectionIdentifiers != null && unitSelectionIdentifiers.Length > 0)
		{
			bool inSelected = false;
			if (unit != null)
			{
				inSelected = unitSelectionIdentifiers.Contains(unit.identifier);
			}
			if (inSelected && !AllowUnitSelection || !inSelected && AllowUnitSelection)
			{
				return;
			}
		}
		else if (!AllowUnitSelection)
		{
			return;
		}
		//If no unit selected, select first.
		if (selectedUnit == null)
		{
			// With nothing selected, a click on an empty tile does nothing.
			if (unit == null)
			{
				return;
			}

			if (gameMode == GameMode.Tutorial && TutorialAI.Instance != null)
			{
				if (!TutorialAI.Instance.CanUseUnit(tile) || TutorialAI.Instance.IsMessageShowing || !TutorialAI.Instance.WelcomeMessageClosed)
				{
					return;
				}
			}
			SelectUnit(unit);
		}
		//Try to check move or other action (attack etc.).
		else
		{
			if (gameMode == GameMode.Tutorial && TutorialAI.Instance != null)
			{
				if (!TutorialAI.Instance.CanSelectTile(tile) || TutorialAI.Instance.IsMessageShowing || !TutorialAI.Instance.WelcomeMessageClosed)
				{
					return;
				}
			}
			// Local copy of the field; the branches below call DeselectUnit, which clears the
			// field.
			BaseUnit selectedUnit = this.selectedUnit;
			if (selectedUnit.CanAct(null) && tile != selectedUnit.GetTile() && selectedUnit.IsAlive)
			{
				// If the ability cannot target this tile, the click reselects whatever stands
				// there. SelectUnit ignores null, so an empty tile just deselects.
				if (!selectedUnit.CanAbilityBeActivatedOnTile(tile))
				{
					HideAcceptMovePopup();
					DeselectUnit();
					SelectUnit(unit);
				}
				else if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz && !IsMoveAccepted())
				{
					ShowAcceptMovePopup(tile);
				}
				else
				{
					selectedUnit.ActivateAbilities(tile);
					DeselectUnit();
				}
			}
			//Try select new unit.
			else if (unit != null && tile != selectedUnit.GetTile())
			{
				DeselectUnit();
				SelectUnit(unit);
			}
			//Deselect.
			else
			{
				DeselectUnit();
			}
		}
	}

	/**
	 * Called when tile is clicked
	 */
	private void OnTileClick(Tile tile)
	{
		// Clicks are ignored during AI turns, help mode, the opponent's turn and before the blitz
		// timer starts.
		if (IsAITurn)
		{
			return;
		}
		if (HelpController.isHelpActive)
		{
			return;
		}
		if (!IsPlayerTurn())
		{
			return;
		}
		if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz && !IsTurnTimerStarted)
		{
			return;
		}
		if (!CheckInput())
		{
			// While input is blocked, clicking the same tile again skips the running action. The
			// drag tile is then cleared so a third click does not skip again.
			if (CanSkipAction() && tileMouseDrag == tile)
			{
				mouseDragStartedOnLastDragged = true;
				SkipReplay = true;
				tileMouseDrag = null;
			}
			return;
		}
		
		bool haveCard = false;
		if (SelectedCard != null)
		{
			if (gameMode == GameMode.Tutorial && TutorialAI.Instance != null && !TutorialAI.Instance.CanSelectTile(tile))
			{
				return;
			}
			// IsAvailable validates the tile. Only a successful use is submitted, and an invalid
			// target just clears the card.
			if (SelectedCard.IsAvailable(tile, gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge))
			{
				if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz && !IsMoveAccepted())
				{
					ShowAcceptMovePopup(tile);
					return;
				}
				SelectedCard.UseOnTile(tile);
				haveCard = true;
			}
			HideAcceptMovePopup();
			// The card is deselected whether or not it was used, so an invalid target just drops
			// the selection.
			SelectedCard = null;
		}
		
		if (!haveCard)
		{
			SelectTile(tile);
		}
		// Remembered so a repeat click on this tile can skip the action it started.
		tileMouseDrag = tile;
		mouseDragStartedOnLastDragged = false;
		// Each new move needs a fresh confirmation in blitz.
		SetMoveAccepted(false);
	}

	private void OnTileDragEnd(Tile tile)
	{
		if (mouseDragStartedOnLastDragged)
		{
			return;
		}
	}

	/**
	 * Show info of unit on tile
	 */
	private void OnTileLongPress(Tile tile)
	{
		// While the current tutorial step is the unit-info action, the long press is ignored.
		if (gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.actionUID == GameActionData.UNITINFO_ACTION_UID)
		{
			return;
		}
		DeselectUnit();
		BaseUnit unit = tile.GetUnit();
		if (unit != null)
		{
			HUD.ActivateCardInfo(unit);
		}
	}
	
	/**
	 * Reset unit and card selection
	 */
	public void ResetSelection()
	{
		DeselectUnit();
		SelectedCard = null;
	}

	/**
	 * Card was selected
	 */
	private void OnCardSelected(Card card)
	{
		if (card != null)
		{
			DeselectUnit();
			card.ShowView();
			GridManager.Instance.HighlightTiles(card);
		}
	}

	/**
	 * Card was deselected
	 */
	private void OnCardDeselected(Card card)
	{
		if (card != null)
		{
			GridManager.Instance.ResetSelecting();
			card.HideView();
		}
	}

	/**
	 * True if card can be selected while current action is executing
	 */
	private bool CanSelectCardDuringAction()
	{
		// True for a tap released this frame during the player's own executing action, with
		// actions still left. OnCardClick then skips the action and selects the card once it ends.
		return IsPlayerTurn() && currentTurn != null && currentTurn.ActionToDo != null && currentTurn.ActionToDo.IsExecuting && GetActionsLeft() > 0 && Input.GetMouseButtonUp(0);
	}

	/**
	 * Called when card is clicked
	 */
	private void OnCardClick(Card card)
	{
		if (IsAITurn)
		{
			return;
		}
		// Outside the player's own live turn, a click toggles the card in the extra-cards view
		// instead of selecting it for play.
		if (!IsPlayerTurn() || isRealTimeReplaying || isMyActionsReplay)
		{
			CardViewExtraController extraController = card.viewObj.GetComponentInChildren<CardViewExtraController>();
			if (extraController != null)
			{
				extraController.SelectedCard = extraController.SelectedCard == card ? null : card;
			}
			return;
		}
		if (CanSelectCardDuringAction() && CanSelectCard(card))
		{
			SkipAction();
			StartCoroutine(WaitAndSelectCard(card));
			return;
		}
		if (!CheckInput())
		{
			return;
		}
		if (!CanSelectCard(card))
		{
			return;
		}
		// Ignores the click if the touch's clickTime is less than 0.25 seconds ago.
		if (UICamera.currentTouch != null && UICamera.currentTouch.clickTime + 0.25f > Time.realtimeSinceStartup)
		{
			return;
		}
		if (card.IsVisible)
		{
			// Clicking the selected card again deselects it.
			SelectedCard = SelectedCard == card ? null : card;
		}
	}

	/**
	 * True if card can be selected
	 */
	private bool CanSelectCard(Card card)
	{
		// With no list, tutorials defer to TutorialAI and other modes to AllowCardSelection.
		if (cardSelectionUIDs != null && cardSelectionUIDs.Length > 0)
		{
			bool inSelected = cardSelectionUIDs.Contains(card.GetUID());
			if (inSelected && !AllowCardSelection || !inSelected && AllowCardSelection)
			{
				return false;
			}
		}
		else
		{
			if (gameMode == GameMode.Tutorial && TutorialAI.Instance != null)
			{
				return TutorialAI.Instance.CanSelectCard(card.GetUID());
			}
			if (!AllowCardSelection)
			{
				return false;
			}
		}
		return true;
	}

	/**
	 * Wait while current action is executing, then select card
	 */
	private IEnumerator WaitAndSelectCard(Card card)
	{
		// Polls once per frame until the action started before the click stops executing.
		while (currentTurn.ActionToDo.IsExecuting)
		{
			yield return null;
		}
		if (card.IsVisible)
		{
			SelectedCard = SelectedCard == card ? null : card;
		}
	}

	/**
	 * Main button: quit finished game, skip replay, end turn or join next game
	 */
	public void OnMainButtonClick()
	{
		// Checks run in priority order: quit a won tutorial or challenge, then skip a replay, then
		// skip an action, then end the turn, then join another waiting game.
		if (gameMode == GameMode.Tutorial && CurrentGameState == GameState.Won)
		{
			if (!SceneLoader.Instance.IsLoading)
			{
				Instance.Quit();
			}
			return;
		}
		if (gameMode == GameMode.Challenge && CurrentGameState == GameState.Won && !IsAITurn)
		{
			Quit();
		}
		if (isReplaying)
		{
			SkipReplay = true;
		}
		else if (CanSkipAction())
		{
			SkipAction();
		}
		else if (CanEndTurn())
		{
			if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz)
			{
				// Blitz ends the turn through a coroutine that keeps skipping until ending is
				// allowed, and only if an action was made.
				if (GetActionsCount() > 0)
				{
					StartCoroutine(TimeOutEndTurnCoroutine());
				}
			}
			else
			{
				EndTurn();
			}
		}
		else if (currentGameReference != null && !IsPlayerTurn())
		{
			if (!IsInOnlineMode() || onlineGameMode != OnlineGameMode.Blitz)
			{
				// If a current-game check is in flight, the join is deferred: isBattleWasFound
				// makes the check's response handler load the game instead.
				if (!isCheckingCurrentGame)
				{
					CancelInvoke("IM_CheckCurrentGame");
					onlineGameData.joinedFromList = true;
					SceneLoader.LoadOnlineGame(currentGameReference, UpdateCurrentGameReference);
					currentGameReference = null;
				}
				else
				{
					isBattleWasFound = true;
				}
			}
		}
	}

	/**
	 * End current turn and submit it
	 */
	public void EndTurn()
	{
		if (!CanEndTurn())
		{
			// A refused end also cancels a pending surrender.
			isSurrendering = false;
			return;
		}
		if (isPaused)
		{
			HUD.Instance.SM_HidePausePopup();
		}
		DeselectUnit();
		SelectedCard = null;
		if (gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial)
		{
			// In challenge and tutorial, input is locked for the human side and unlocked for the
			// AI side before the closing action plays.
			if (!IsAITurn)
			{
				HUD.LockInput();
			}
			else
			{
				HUD.UnlockInput();
			}
			AddAction(new PerTurnAction(true)).Execute();
		}
		else
		{
			// Other modes run the closing action with SkipReplay raised so it finishes at once.
			// OnTurnSubmitted later undoes it, except during a real-time replay.
			SkipReplay = true;
			IsPerTurnEndActionDoing = true;
			AddAction(new PerTurnAction(true)).Execute();
			SkipReplay = false;
			IsPerTurnEndActionDoing = false;
		}
		if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz)
		{
			HideAcceptMovePopup();
		}
		// The submit state takes over from here. OnTurnSubmitted receives the outcome, and a
		// cancel raises OnSubmitCanceled.
		GameSubmitState submitState = new GameSubmitState();
		submitState.onCancelAction = OnSubmitCanceled;
		submitState.submitingEndedCallback = OnTurnSubmitted;
		gameStateAutomaton.SetState(submitState);
	}

	/**
	 * Called when games list from network controller received
	 */
	private void OnGamesList(GameReference[] games)
	{
		isFirstCheckingGamesList = false;
		
		//Get current game from games list
		currentGameReference = NetworkController.Instance.Current;
		// A game whose current player is this user is not offered for joining.
		if (currentGameReference != null && currentGameReference.currentPlayerId == NetworkController.Instance.currentID)
		{
			currentGameReference = null;
		}

		// Once a joinable game is known, list polling stops.
		if (currentGameReference != null && IsInvoking("IM_CheckGameList"))
		{
			CancelInvoke("IM_CheckGameList");
		}
	}

	/**
	 * Called when games list checked
	 */
	private void OnGamesListChecked()
	{
		if (isFirstCheckingGamesList)
		{
			isFirstCheckingGamesList = false;
		}
	}

	/**
	 * Is Game Action Await Server
	 */
	public bool IsGameActionAwaitServer()
	{
		GameSubmitState submitState = gameStateAutomaton.CurrentState as GameSubmitState;
		// True only while a GameSubmitState is actually sending, not merely while it is the
		// current state.
		return submitState != null && submitState.IsSubmitting;
	}

	/**
	 * Called when current game checked
	 */
	private void OnCurrentGameChecked()
	{
		// The server's action count equals the local snapshot but the winner changed. On the
		// opponent's move this requests an undo, or inside a real-time replay marks the opponent's
		// turn finished. On the player's own move it undoes the last turn and shows the result
		// (winner 1 is a win, -1 a loss).
		if (NetworkController.Instance.currentGame.numberOfActions == onlineGameData.numberOfActions && NetworkController.Instance.currentGame.winner != onlineGameData.winner)
		{
			if (!isRealTimeReplaying && onlineGameData.eligibleMoveForCurrentUser == 0)
			{
				UndoMove();
			}
			else if (onlineGameData.eligibleMoveForCurrentUser == 0)
			{
				isRealTimeTurnFinished = true;
			}
			else if (onlineGameData.eligibleMoveForCurrentUser != 0 && !isReplaying && !SceneLoader.Instance.IsLoading)
			{
				IsUndoing = true;
				gameTurns.Peek().Undo();
				gameTurns.Pop();
				onlineGameData.Refresh();
				if (onlineGameData.winner == 1)
				{
					CurrentGameState = GameState.Won;
					Victory();
				}
				else if (onlineGameData.winner == -1)
				{
					CurrentGameState = GameState.Lost;
					Lose();
				}
				IsUndoing = false;
			}
			return;
		}

		bool joinedFromList = onlineGameData.joinedFromList;
		if (onlineGameData.joinedFromList)
		{
			onlineGameData.Refresh();
		}
		currentGameReference = null;
		// This user moved last and the game is still open, so the server has new data for this
		// user's view of the board.
		if (NetworkController.Instance.currentID == onlineGameData.lastPlayerId && !onlineGameData.IsFinished())
		{
			if (onlineGameMode == OnlineGameMode.Blitz)
			{
				// During a scene load with a saved grid, blitz respawns keeping the player's deck
				// and rebuilds the tiles. Otherwise it refills the timer, for example 60 + 5 = 65,
				// and marks the opponent's real-time turn finished.
				if (SceneLoader.Instance.IsLoading && CurrentMap.grid != null)
				{
					SpawnOnlineGame(true);
					GridManager.Instance.Grid.RemoveAllTiles();
					GridManager.Instance.Grid.LoadFromInterface(CurrentMap.grid);
				}
				else
				{
					TurnTimer = (float)(NetworkController.Instance.currentGame.maximumTimePerTurn + NetworkController.Instance.currentGame.gameSettings.timeOffset);
					isTurnTimerStarted = false;
					isRealTimeTurnFinished = true;
					movesReceived = false;
					onlineGameData.Refresh();
				}
			}
			else if (!IsReplaying() && !SceneLoader.Instance.IsLoading)
			{
				// Unsubmitted actions of the current turn are undone before respawning from server
				// data.
				if (GetActionsCount() > 0)
				{
					IsUndoing = true;
					gameTurns.Peek().Undo();
					gameTurns.Pop();
					IsUndoing = false;
				}
				SpawnOnlineGame(!onlineGameData.IsNewGame());
				TurnTimer = (float)(NetworkController.Instance.currentGame.maximumTimePerTurn + NetworkController.Instance.currentGame.gameSettings.timeOffset);
				isTurnTimerStarted = false;
				StartNextTurn();
			}
			else if (!joinedFromList)
			{
				opponentActionsNotReplayed = true;
				isReplayOpponentAfterMe = true;
				EventController.AddEvent(EventNames.OnViralitiPopupClosed, OnViralitiPopupClosed);
				if (SceneLoader.Instance.IsLoading)
				{
					SkipReplay = true;
				}
			}
		}
		else if (!SceneLoader.Instance.IsLoading)
		{
			// Any other change reloads the game scene, and the saved turn seconds are dropped
			// first.
			PlayerPrefsExt.DeleteKey(PPConst.humiliationModeTurnTimer);
			PlayerPrefsExt.Save();
			onlineGameData.Refresh();
			SceneLoader.LoadOnlineGame(NetworkController.Instance.Current);
		}
	}

	/**
	 * Reload current online game
	 */
	private void ReloadOnlineGame()
	{
		onlineGameData.Refresh();
		SceneLoader.LoadOnlineGame(NetworkController.Instance.Current);
	}

	private void OnApplicationPause(bool pause)
	{
		CheckTurnTimer();
		// On resume in blitz, a replay during the player's own turn with the timer not yet started
		// and still in range is skipped. CheckTurnTimer runs first so time spent in the background
		// is subtracted.
		if (!pause && IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz && IsReplaying() && IsPlayerTurn() && !isTurnTimerStarted && TurnTimer <= NetworkController.Instance.currentGame.maximumTimePerTurn && TurnTimer > 0f)
		{
			SkipReplay = true;
		}
	}

	/**
	 * Continue the game after opponent actions were shown
	 */
	private void OnViralitiPopupClosed()
	{
		// One-shot handler: it removes itself, then respawns and starts the turn.
		// isReplayOpponentAfterMe is cleared only at the end, after StartNextTurn.
		opponentActionsNotReplayed = false;
		EventController.RemoveEvent(EventNames.OnViralitiPopupClosed, OnViralitiPopupClosed);
		SpawnOnlineGame(!onlineGameData.IsNewGame());
		TurnTimer = (float)(NetworkController.Instance.currentGame.maximumTimePerTurn + NetworkController.Instance.currentGame.gameSettings.timeOffset);
		isTurnTimerStarted = false;
		StartNextTurn();
		isReplayOpponentAfterMe = false;
	}

	private void IM_CheckCurrentGame()
	{
		// Called by name through InvokeRepeating and CancelInvoke, so the method name must match
		// those strings.
		CheckCurrentGame(forceCheckCurrentGame);
	}

	/**
	 * Request current game from server
	 */
	private void CheckCurrentGame(bool force)
	{
		// Polls only while Playing. The two handlers are one-shot: whichever runs removes both.
		if (CurrentGameState == GameState.Playing && NetworkController.Instance.currentGame != null)
		{
			isCheckingCurrentGame = true;
			EventController.AddEvent<GameResponse>(EventNames.OnCurrentGameReceived, OnCurrentGameResponse);
			EventController.AddEvent<bool>(EventNames.OnCheckCurrentGameFailed, OnCheckCurrentGameFailed);
			NetworkController.Instance.UpdateGame(force);
		}
	}

	/**
	 * Called when current game received
	 */
	private void OnCurrentGameResponse(GameResponse response)
	{
		isFirstChecking = false;
		showErrorOnCheckFail = false;
		forceCheckCurrentGame = false;
		EventController.RemoveEvent<GameResponse>(EventNames.OnCurrentGameReceived, OnCurrentGameResponse);
		EventController.RemoveEvent<bool>(EventNames.OnCheckCurrentGameFailed, OnCheckCurrentGameFailed);
		// A NotModified reply while a joinable game was found loads that game.
		if (response != null && response.type == CommonResponse.NotModified && isBattleWasFound && currentGameReference != null)
		{
			CancelInvoke("IM_CheckCurrentGame");
			onlineGameData.joinedFromList = true;
			SceneLoader.LoadOnlineGame(currentGameReference);
			currentGameReference = null;
		}
		isBattleWasFound = false;
		isCheckingCurrentGame = false;
		if (errorPopup != null)
		{
			PopupStack.Instance.ClosePopUp(PopupIdentifier.PopupType.ErrorCommunication);
			errorPopup = null;
		}
	}

	/**
	 * Called when checking of current game failed
	 */
	private void OnCheckCurrentGameFailed(bool result)
	{
		// The retry popup appears only when showErrorOnCheckFail is set, which happens in blitz
		// and after a retry. A found battle is joined even though the check failed.
		if (showErrorOnCheckFail)
		{
			PopupStack.Instance.ShowConfirmPopup(LocalizationKeys.ERROR_TITLE, LocalizationKeys.ERROR_COMMUNICATION, null, LocalizationKeys.RETRY, PopupStack.Instance.Clear, RetryCheckCurrentGame);
			errorPopup = PopupStack.CurrentPopup;
			NGUITools.AddMissingComponent<PopupIdentifier>(errorPopup).popupType = PopupIdentifier.PopupType.ErrorCommunication;
		}
		isFirstChecking = false;
		showErrorOnCheckFail = false;
		forceCheckCurrentGame = false;
		EventController.RemoveEvent<GameResponse>(EventNames.OnCurrentGameReceived, OnCurrentGameResponse);
		EventController.RemoveEvent<bool>(EventNames.OnCheckCurrentGameFailed, OnCheckCurrentGameFailed);
		if (isBattleWasFound && currentGameReference != null)
		{
			CancelInvoke("IM_CheckCurrentGame");
			onlineGameData.joinedFromList = true;
			SceneLoader.LoadOnlineGame(currentGameReference);
			currentGameReference = null;
		}
		isBattleWasFound = false;
		isCheckingCurrentGame = false;
	}

	/**
	 * Start periodic checking of games list and current game
	 */
	private void StartCheckingGames()
	{
		// The games list is polled only in non-blitz games during the opponent's turn. It stops
		// when a reference is already cached.
		if (NeedCheckGamesList())
		{
			currentGameReference = NetworkController.Instance.Current;
			if (currentGameReference == null)
			{
				InvokeRepeating("IM_CheckGameList", 0f, GameSettings.Instance.checkGamesListDynamicsTime);
				isFirstCheckingGamesList = true;
			}
			else if (IsInvoking("IM_CheckGameList"))
			{
				CancelInvoke("IM_CheckGameList");
			}
		}
		if (NeedCheckCurrentGame())
		{
			if (onlineGameMode == OnlineGameMode.Blitz)
			{
				// Blitz starts a real-time replay at once to take in opponent moves as they
				// stream.
				isRealTimeReplaying = true;
				isRealTimeTurnFinished = false;
				isWaitingForMoves = false;
				movesReceived = false;
				replayCoroutine = StartCoroutine(ReplayTurnCoroutine(CheckRealTimeReplay));
				showErrorOnCheckFail = true;
			}
			// The first current-game poll comes after the turn maximum plus 10 seconds, then every
			// 10 seconds; with a 60-second maximum the first is at 70 seconds.
			InvokeRepeating("IM_CheckCurrentGame", (float)(NetworkController.Instance.currentGame.maximumTimePerTurn + 10), 10f);
			isFirstChecking = true;
		}
		else
		{
			CancelInvoke("IM_CheckCurrentGame");
		}
	}

	/**
	 * True if games are checked periodically
	 */
	public bool IsCheckingGames()
	{
		// True if either periodic poll is scheduled.
		return IsInvoking("IM_CheckCurrentGame") || IsInvoking("IM_CheckGameList");
	}

	/**
	 * Stop periodic checking of games
	 */
	private void StopCheckingGames()
	{
		if (IsInvoking("IM_CheckCurrentGame"))
		{
			CancelInvoke("IM_CheckCurrentGame");
		}
		if (IsInvoking("IM_CheckGameList"))
		{
			CancelInvoke("IM_CheckGameList");
		}
	}

	private void IM_CheckGameList()
	{
		// Lobby request; the games list arrives later through OnGameListReceived.
		NetworkController.Instance.IM_Lobby(true);
	}

	/**
	 * Called when submitting of turn was canceled
	 */
	private void OnSubmitCanceled()
	{
		EventController.SendMessage(EventNames.OnSubmitCanceled);
	}

	/**
	 * Victory action.
	 */
	private void Victory()
	{
		if (winEffect != null)
		{
			// Effect objects are kept so ResetBattleResult can destroy them if play resumes.
			victoryObject = (GameObject)Instantiate(winEffect, Vector3.zero, Quaternion.Euler(Vector3.zero));
		}
		if (winMusic != null)
		{
			Audio.MusicManager.Instance.PlaySound(new Audio.Sound(winMusic));
		}
		
		DeselectUnit();
		SelectedCard = null;
		EventController.SendMessage(EventNames.OnBattleIsDone);
	}

	/**
	 * Remove victory and loss effects
	 */
	private void ResetBattleResult()
	{
		if (Audio.MusicManager.Instance.GetClip() != null)
		{
			// The music reset is flagged only when the win or loss clip is what is playing.
			if (Audio.MusicManager.Instance.GetClip() == winMusic || Audio.MusicManager.Instance.GetClip() == lossMusic)
			{
				EnvironmentMusic.reset = true;
			}
		}
		if (victoryObject != null)
		{
			Destroy(victoryObject);
		}
		if (loseObject != null)
		{
			Destroy(loseObject);
		}
		EventController.SendMessage(EventNames.OnBattleReset);
	}

	/**
	 * Lose action.
	 */
	private void Lose()
	{
		if (lossEffect != null)
		{
			loseObject = (GameObject)Instantiate(lossEffect, Vector3.zero, Quaternion.Euler(Vector3.zero));
		}
		if (lossMusic != null)
		{
			Audio.MusicManager.Instance.PlaySound(new Audio.Sound(lossMusic));
		}
		DeselectUnit();
		SelectedCard = null;
		EventController.SendMessage(EventNames.OnBattleIsDone);
	}

	/**
	 * Called when turn submitting finished
	 */
	private void OnTurnSubmitted(GameSubmitState.SubmitStatus status)
	{
		// The closing PerTurnAction that EndTurn executed is undone, with IsUndoing set so unit
		// deaths do not re-check the game state. Challenge, tutorial and real-time replays keep
		// it.
		IsUndoing = true;
		if (currentTurn.ActionToDo != null && currentTurn.ActionToDo is PerTurnAction && gameMode != GameMode.Tutorial && gameMode != GameMode.Challenge && !isRealTimeReplaying)
		{
			currentTurn.UndoLastAction();
		}
		IsUndoing = false;
		if (isSurrendering && status == GameSubmitState.SubmitStatus.Fail)
		{
			// A failed surrender returns the game to Playing.
			CurrentGameState = GameState.Playing;
		}
		if (status == GameSubmitState.SubmitStatus.Success && onlineGameMode == OnlineGameMode.Blitz && isRealTimeReplaying && isSurrendering)
		{
			// A successful blitz surrender during a real-time replay stops that replay, drops
			// queued moves and undoes the replayed turn.
			IsUndoing = true;
			moveDataList.Clear();
			StopCoroutine(replayCoroutine);
			gameTurns.Peek().Undo();
			gameTurns.Pop();
			IsUndoing = false;
		}
		isSurrendering = false;
		if (status == GameSubmitState.SubmitStatus.Success)
		{
			// A fresh turn is pushed for whatever follows the submitted one.
			currentTurn = new GameTurn();
			gameTurns.Push(currentTurn);
		}
		if (IsInOnlineMode())
		{
			if (status == GameSubmitState.SubmitStatus.Success)
			{
				GameResponse game = NetworkController.Instance.currentGame;
				if (CurrentGameState == GameState.Won)
				{
					Victory();
				}
				else if (CurrentGameState == GameState.Lost)
				{
					Lose();
				}
				EventController.SendMessage<GameSubmitState.SubmitStatus>(EventNames.OnActionsSubmitEnd, status);
				// With a winner, the rewards popup closes all popups when dismissed; otherwise no
				// callback is passed.
				if (game.rewards.Length > 0)
				{
					if (game.winner != 0)
					{
						EventController.SendMessage<Callback>(EventNames.OnShowRewards, ClosePopups);
					}
					else
					{
						EventController.SendMessage<Callback>(EventNames.OnShowRewards, null);
					}
				}
				if (game.winner == 0)
				{
					StartCheckingGames();
				}
				// An interstitial ad is shown unless ads were turned off in PlayerPrefs.
				if (PlayerPrefsExt.GetInt(PPConst.AdsDisabled, 0) == 0)
				{
					Chartboost.showInterstitial(null);
				}
				if (onlineGameMode != OnlineGameMode.None)
				{
					CheckRealTimeReplay();
				}
			}
		}
		else if (status == GameSubmitState.SubmitStatus.Success)
		{
			// Offline the team swaps at once and becomes the own team. Hot seat waits for the
			// black-screen handoff instead of starting the next turn here.
			SwapTeam();
			ownTeam = currentTeam;
			numberCurrentTurn++;
			if (gameMode != GameMode.HotSeat)
			{
				StartNextTurn();
			}
			else
			{
				// The board is put away behind the black screen until the next player takes the
				// device (HUD.SM_ClickOnBlackScreen, then ContinueGame).
				EventBus.SendEvent(GameEvents.SM_DestroyBoardContent.ToString());
			}
			if (gameMode == GameMode.SinglePlayer)
			{
				// Single player runs an extra closing PerTurnAction after the new turn starts.
				AddAction(new PerTurnAction(true)).Execute();
			}
			if (gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial)
			{
				EventController.SendMessage(EventNames.OnExtraCardsRefresh);
			}
		}
	}

	/**
	 * OnActionsSubmit
	 */
	private void OnActionsSubmit(GameSubmitState.SubmitStatus status)
	{
		// OnTurnSubmitted broadcasts this event online after a successful submit. It resets the
		// card random, runs a closing PerTurnAction, and in blitz stops the timer and clears the
		// saved seconds.
		if (status == GameSubmitState.SubmitStatus.Success)
		{
			BaseCharacter.ResetCardRandom();
			AddAction(new PerTurnAction(true)).Execute();
			if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz)
			{
				isTurnTimerStarted = false;
				EventController.SendMessage<int>(EventNames.OnTurnTimerChanged, (int)TurnTimer);
				PlayerPrefsExt.DeleteKey(PPConst.humiliationModeTurnTimer);
				PlayerPrefsExt.Save();
			}
		}
		if (IsInOnlineMode())
		{
			onlineGameData.Refresh();
		}
	}

	/**
	 * Load next turn
	 */
	private void OnLoadNextTurnHandle()
	{
		// Blitz refills the turn timer to the maximum plus the offset before the turn starts.
		if (gameMode == GameMode.Online && onlineGameMode == OnlineGameMode.Blitz)
		{
			TurnTimer = (float)(NetworkController.Instance.currentGame.maximumTimePerTurn + NetworkController.Instance.currentGame.gameSettings.timeOffset);
		}
		StartNextTurn();
	}

	/**
	 * Start next turn
	 */
	private void StartNextTurn()
	{
		if (gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial)
		{
			// The first turn of a challenge or tutorial shows the intro popup, then the welcome
			// message or hints one second later.
			if (GetTurnsCount() == 0)
			{
				HUD.Instance.MessageWindowPopup();

				//Start Tutorial
				if (gameMode == GameMode.Tutorial)
				{
					Invoke("IM_ShowWelcomeMessage", 1f);
				}

				//Start Challenge
				if (gameMode == GameMode.Challenge)
				{
					hintsInfoes = MiniJsonExtensions.toList<HintsInfo>(MiniJSON.jsonDecode(PlayerPrefsExt.GetString(PPConst.ChallengesInfoKey)) as ArrayList);
					Invoke("IM_ShowStartHints", 1f);
				}
			}
		}
		StopCheckingGames();
		EventController.SendMessage(EventNames.OnTurnStarts);
		// Online and hot-seat games replay the stored actions of the last turn when the map has
		// them. Without them, the current grid is saved as the baseline the next submit starts
		// from.
		bool needReplay = (IsInOnlineMode() || gameMode == GameMode.HotSeat) && CurrentMap.actions != null;
		if (IsInOnlineMode() || gameMode == GameMode.HotSeat)
		{
			if (!needReplay)
			{
				CurrentMap.grid = GridManager.Instance.Grid.SaveGridData();
				CurrentMap.lastUID = BaseUnit.lastUID;
			}
		}
		// Offline the current team's hand is refilled; online decks come from the server in
		// SpawnOnlineGame.
		if (!IsInOnlineMode() && CurrentDeck != null)
		{
			CurrentDeck.FillHand(true);
		}
		if (!needReplay)
		{
			StartCoroutine(StartTurnCoroutine());
		}
		else
		{
			replayCoroutine = StartCoroutine(ReplayTurnCoroutine(CheckRealTimeReplay));
		}
	}

	/**
	 * Start a turn without replay
	 */
	private IEnumerator StartTurnCoroutine()
	{
		currentTurn = new GameTurn();
		gameTurns.Push(currentTurn);
		bool showTurnAnimation = false;
		if (IsInOnlineMode())
		{
			onlineGameData.Refresh();
			if (onlineGameMode == OnlineGameMode.Blitz && IsPlayerTurn())
			{
				showTurnAnimation = true;
				HUD.IM_StartOwnTurnAnimation();
			}
			// Moves the server already holds are queued for CheckRealTimeReplay, unless a replay
			// is already consuming them.
			if (!isRealTimeReplaying && !isMyActionsReplay && NetworkController.Instance.currentGame.moveDataList != null && NetworkController.Instance.currentGame.moveDataList.Length > 0)
			{
				moveDataList.AddRange(NetworkController.Instance.currentGame.moveDataList.ToList());
			}
		}
		if (showTurnAnimation)
		{
			while (HUD.IsReplayAnimationPlaying)
			{
				yield return null;
			}
		}
		StartCheckingGames();
		EventController.SendMessage(EventNames.OnTurnReady);
		// Raised here as well so listeners that wait for the end of a replay also hear about turns
		// that start without one.
		EventController.SendMessage(EventNames.OnViralitiPopupClosed);
		AddAction(new PerTurnAction(false)).Execute();
		// Online results are shown only when the opponent's actions are not waiting to be
		// replayed.
		if (IsInOnlineMode() && CurrentGameState == GameState.Playing && !opponentActionsNotReplayed)
		{
			int winner = NetworkController.Instance.currentGame.winner;
			if (winner > 0)
			{
				CurrentGameState = GameState.Won;
				Victory();
			}
			else if (winner < 0)
			{
				CurrentGameState = GameState.Lost;
				Lose();
			}
		}
		// May start replaying the queued moves, or start the blitz timer.
		CheckRealTimeReplay();
	}

	private void IM_ShowWelcomeMessage()
	{
		GameObject message = (GameObject)Instantiate(ResourcesHelper.Load(ResourcesPath.WELCOME, typeof(GameObject)) as GameObject);
		// The second argument is true when the level names an interaction.
		message.GetComponent<WelcomeMessageMentor>().InitWelcomeMessage(gameData2, !String.IsNullOrEmpty(gameData2.interactionName), OnWelcomeMessageAccepted);

		message.GetComponent<Popup>().onCancel = () => CloseWelcomeMessage(message);

		PopupStack.Instance.AddPopUp(message);
	}

	/**
	 * Show challenge hints.
	 */
	private void IM_ShowStartHints()
	{
		if (gameData2.arrayHints == null || gameData2.arrayHints.Length == 0)
		{
			return;
		}
		int stepIndex = 0;
		HintsInfo hintsInfo = null;
		if (this.hintsInfoes != null)
		{
			hintsInfo = this.hintsInfoes.Find(hif => hif.uid == MapUID);
		}
		// Picks the hint step. Example: 3 steps with a stored step of 0 and a count of 5, where
		// step 1 needs 4 uses, moves to step 1. A stored step of 2 (the last) stays 2, and no
		// stored entry starts at 0.
		if (hintsInfo != null && hintsInfo.step == gameData2.arrayHints.Length - 1)
		{
			stepIndex = hintsInfo.step;
		}
		else if (hintsInfo != null && gameData2.arrayHints[hintsInfo.step + 1].uses <= hintsInfo.count)
		{
			stepIndex = Mathf.Clamp(hintsInfo.step + 1, 0, gameData2.arrayHints.Length - 1);
		}
		else if (hintsInfo != null)
		{
			stepIndex = hintsInfo.step;
		}
		GameObject message = (GameObject)Instantiate(ResourcesHelper.Load(ResourcesPath.HINTS, typeof(GameObject)) as GameObject);
		// One hint is drawn at random from the chosen step.
		int hindIndex = UnityEngine.Random.Range(0, gameData2.arrayHints[stepIndex].hints.Length);

		message.GetComponent<HintsMentor>().SetData(gameData2.arrayHints[stepIndex].hints[hindIndex]);
		PopupStack.Instance.AddPopUp(message);

		// The step reached and the added action count are saved at once.
		if (hintsInfo != null)
		{
			hintsInfo.count += usedActionsCount;
			hintsInfo.step = stepIndex;
		}
		else
		{
			if (hintsInfoes == null)
			{
				hintsInfoes = new List<HintsInfo>();
			}
			hintsInfoes.Add(new HintsInfo(MapUID, usedActionsCount, stepIndex));
		}

		PlayerPrefsExt.SetString(PPConst.ChallengesInfoKey, MiniJSON.jsonEncode(hintsInfoes));
		PlayerPrefsExt.Save();
	}

	/**
	 * Welcome message accepted
	 */
	private void OnWelcomeMessageAccepted()
	{
		PopupStack.Instance.Clear();
		EventController.SendMessage(EventNames.OnWelcomeMesageClosed);
	}

	/**
	 * Replay actions of the turn
	 */
	private IEnumerator ReplayTurnCoroutine(Callback onFinish)
	{
		isReplaying = true;
		// With moves queued, numbering continues from the server's move count so
		// OnMoveBlitzResponseReceive can detect gaps; otherwise it starts at 0.
		lastReceivedMoveIndex = moveDataList.Count <= 0 ? 0 : NetworkController.Instance.currentGame.movesCount;
		if (!isRealTimeReplaying)
		{
			HUD.Instance.SetControlsActive(false);
		}
		HUD.Instance.IgnoreSkip = true;
		// Switches to the team whose actions are replayed, unless these are the player's own moves
		// or the opponent's real-time turn is already finished.
		if (!isMyActionsReplay && (IsTeamSwapNeeded() || isRealTimeReplaying) && !isRealTimeTurnFinished)
		{
			SwapTeam();
		}
		// The replay starts a fresh history, so undo cannot reach turns from before it.
		gameTurns.Clear();
		currentTurn = new GameTurn();
		gameTurns.Push(currentTurn);
		EventController.SendMessage(EventNames.OnReplayStarts);
		if (isRealTimeReplaying && !isMyActionsReplay)
		{
			EventController.SendMessage(EventNames.OnRealTimeReplayStarts);
		}
		if (!isRealTimeReplaying && !isMyActionsReplay)
		{
			// The stored actions of the last turn are applied. Moves the server already holds make
			// the replay skip animations and are queued for replaying afterwards.
			currentTurn.ApplyTurnActionDataList(CurrentMap.actions);
			// Moves queued on the server come only with an online game; a hot-seat replay has none.
			if (IsInOnlineMode() && NetworkController.Instance.currentGame.moveDataList != null && NetworkController.Instance.currentGame.moveDataList.Length > 0)
			{
				SkipReplay = true;
				moveDataList.AddRange(NetworkController.Instance.currentGame.moveDataList.ToList());
			}
		}
		yield return new WaitForSeconds(1f);

		HUD.LockInput();
		while (HUD.IsReplayAnimationPlaying)
		{
			yield return null;
		}
		if (onlineGameData.IsNewGame() || isRealTimeReplaying)
		{
			HUD.IM_StartOpponentTurnAnimation();
		}
		if (IsInOnlineMode())
		{
			onlineGameData.Refresh();
		}
		if (!isMyActionsReplay)
		{
			AddAction(new PerTurnAction(false)).Execute();
		}
		// A real-time replay waits for the first streamed move or the end signal. If the turn
		// ended with nothing received, the full move list is requested and the coroutine waits
		// until OnGameResponse clears isWaitingForMoves.
		while (isRealTimeReplaying && moveDataList.Count == 0 && !isRealTimeTurnFinished)
		{
			yield return null;
		}
		if (isRealTimeReplaying && moveDataList.Count == 0 && isRealTimeTurnFinished)
		{
			isWaitingForMoves = true;
			NetworkController.Instance.ReplayGame(RetryRequestMoves);
			while (isWaitingForMoves)
			{
				yield return null;
			}
		}
		if (isRealTimeReplaying || isMyActionsReplay)
		{
			currentTurn.ApplyTurnActionDataList(moveDataList);
		}
		yield return new WaitForSeconds(1.5f);

		// Each step waits for the running action, abilities and one-shot animations, stops on an
		// undo request, and pauses one second unless skipping.
		while (currentTurn.HasPendingActions())
		{
			while (currentTurn != null && currentTurn.ActionToDo != null && currentTurn.ActionToDo.IsExecuting || Ability.IsPlayingAbility.Count > 0 || CharacterAnimation.IsPlayingAnimationOnce)
			{
				yield return null;
			}
			if (isUndoRequested)
			{
				break;
			}
			if (!SkipReplay)
			{
				yield return new WaitForSeconds(1f);
			}
			if (isRealTimeReplaying)
			{
				SkipReplay = false;
				// A real-time replay drops the move just played from the head of the queue and
				// waits for the next move before applying it. The full list is requested if the
				// turn ended and no list was received yet.
				if (moveDataList.Count > 0)
				{
					moveDataList.RemoveAt(0);
				}
				while (moveDataList.Count == 0 && !isRealTimeTurnFinished)
				{
					yield return null;
				}
				if (!movesReceived && isRealTimeTurnFinished)
				{
					isWaitingForMoves = true;
					NetworkController.Instance.ReplayGame(RetryRequestMoves);
				}
				while (isWaitingForMoves)
				{
					yield return null;
				}
				currentTurn.ApplyTurnActionDataList(moveDataList);
			}
		}

		if (!isMyActionsReplay)
		{
			AddAction(new PerTurnAction(true)).Execute();
		}
		while (currentTurn.ActionToDo.IsExecuting || Ability.IsPlayingAbility.Count > 0 || CharacterAnimation.IsPlayingAnimationOnce)
		{
			yield return null;
		}
		// Swaps back to the live team; the swap happens after the closing action finishes.
		if (!isMyActionsReplay && (IsTeamSwapNeeded() || isRealTimeReplaying))
		{
			EventController.SendMessage(EventNames.OnTeamSwap);
			SwapTeam();
		}
		if (isRealTimeReplaying)
		{
			// After a real-time replay, polling stops, the game respawns and the timer refills.
			CancelInvoke("IM_CheckCurrentGame");
			SpawnOnlineGame(!onlineGameData.IsNewGame());
			TurnTimer = (float)(NetworkController.Instance.currentGame.maximumTimePerTurn + NetworkController.Instance.currentGame.gameSettings.timeOffset);
			isTurnTimerStarted = false;
		}
		isReplaying = false;
		SkipReplay = false;
		BaseUnit.UnSetLast();
		// The end-of-replay board becomes the saved baseline, unless an undo is pending or these
		// were the player's own moves.
		if (!isUndoRequested && !IsMyActionsReplay)
		{
			EventController.SendMessage(EventNames.OnMapSaved);
			CurrentMap.grid = GridManager.Instance.Grid.SaveGridData();
			CurrentMap.lastUID = BaseUnit.lastUID;
			countUsedExtraCard = 0;
		}
		if (!isMyActionsReplay)
		{
			currentTurn = new GameTurn();
			gameTurns.Push(currentTurn);
			// The start-of-turn action is skipped only in blitz during the opponent's turn outside
			// a real-time replay.
			if (IsPlayerTurn() || isRealTimeReplaying || !IsInOnlineMode() || onlineGameMode != OnlineGameMode.Blitz)
			{
				AddAction(new PerTurnAction(false)).Execute();
			}
		}
		if (!isUndoRequested)
		{
			HUD.Instance.UpdateUndoButton();
		}
		HUD.UnlockInput();
		isRealTimeReplaying = false;
		EventController.SendMessage(EventNames.OnTurnEnds);
		while (HUD.IsReplayAnimationPlaying)
		{
			yield return null;
		}
		HUD.Instance.SetControlsActive(true);
		HUD.Instance.IgnoreSkip = false;
		if (IsInOnlineMode())
		{
			// The online result is shown only when no streamed moves remain queued.
			if (!isUndoRequested && !opponentActionsNotReplayed && moveDataList.Count == 0)
			{
				int winner = NetworkController.Instance.currentGame.winner;
				if (winner > 0)
				{
					CurrentGameState = GameState.Won;
					Victory();
				}
				else if (winner < 0)
				{
					CurrentGameState = GameState.Lost;
					Lose();
				}
			}
		}
		else
		{
			CheckGameState();
			if (gameMode == GameMode.HotSeat)
			{
				if (CurrentGameState == GameState.Won)
				{
					Victory();
				}
				else if (CurrentGameState == GameState.Lost)
				{
					Lose();
				}
			}
		}
		if (!isUndoRequested)
		{
			StartCheckingGames();
			EventController.SendMessage(EventNames.OnTurnReady);
			EventController.SendMessage(EventNames.OnViralitiPopupClosed);
		}
		// Completes a surrender that skipped the replay.
		if (isSurrendering)
		{
			Surrender();
		}
		// Usually CheckRealTimeReplay, which may start another replay for moves still queued.
		if (onFinish != null)
		{
			onFinish();
		}
	}

	/**
	 * Request moves again
	 */
	private void RetryRequestMoves()
	{
		// Passes itself as the callback given to ReplayGame.
		NetworkController.Instance.ReplayGame(RetryRequestMoves);
	}

	/**
	 * True if player is the first player of online game
	 */
	public bool IsFirstPlayer()
	{
		if (!IsInOnlineMode())
		{
			// Offline the local player counts as the first player.
			return true;
		}
		return NetworkController.Instance.currentGame.isFirstPlayer;
	}

	/**
	 * True if teams must be swapped after replay
	 */
	private bool IsTeamSwapNeeded()
	{
		// Offline the teams always swap. Online the parity of numberOfActions decides: for the
		// first player an odd count (3 gives 4) swaps and an even count gives 0 and no swap. The
		// rule inverts for the second player, and inverts again while the opponent's actions wait
		// to be replayed.
		if (!IsInOnlineMode())
		{
			return true;
		}
		GameResponse game = NetworkController.Instance.currentGame;
		int result = 0;
		if (!opponentActionsNotReplayed)
		{
			if (game.isFirstPlayer)
			{
				result = game.numberOfActions % 2 != 0 ? game.numberOfActions + 1 : 0;
			}
			else
			{
				result = game.numberOfActions % 2 != 0 ? 0 : game.numberOfActions + 1;
			}
		}
		else if (!game.isFirstPlayer)
		{
			result = game.numberOfActions % 2 != 0 ? game.numberOfActions + 1 : 0;
		}
		else
		{
			result = game.numberOfActions % 2 != 0 ? 0 : game.numberOfActions + 1;
		}
		return result != 0;
	}

	/**
	 * Move selected card back to deck
	 */
	private void MoveSelectedCardToDeck()
	{
		if (!IsPlayerTurn() || gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge)
		{
			return;
		}
		if (SelectedCard != null)
		{
			// In blitz the popup is anchored on the HUD deck, and accepting it calls this method
			// again with the move accepted.
			if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz && !IsMoveAccepted())
			{
				ShowAcceptMovePopup(HUD.Instance.deck, MoveSelectedCardToDeck);
			}
			else
			{
				SetMoveAccepted(false);
				Card card = SelectedCard;
				SelectedCard = null;
				if (card.viewObj != null)
				{
					card.viewObj.GetComponent<CardSoundController>().PlayDropSound();
				}
				// The return is recorded as an action so undo can reverse it.
				GameAction action = new MoveCardToDeckAction(card);
				AddAction(action);
				action.Execute();
			}
		}
	}

	/**
	 * Move card back to deck
	 */
	private void OnCardReturnedToDeck(Card card)
	{
		// Handles OnUnitDie; the drop sound plays only if the returned card is the selected one.
		if (gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge)
		{
			return;
		}
		if (card == SelectedCard && card.viewObj != null)
		{
			card.viewObj.GetComponent<CardSoundController>().PlayDropSound();
		}
		GameAction action = new MoveCardToDeckAction(card);
		AddAction(action);
		action.Execute();
	}

	/**
	 * Undo the last action of current turn
	 */
	public void UndoLastAction()
	{
		if (!CanUndoLastAction())
		{
			return;
		}
		EventController.SendMessage(EventNames.OnUndoLastAction);
		if (gameMode == GameMode.Challenge)
		{
			HUD.Instance.UpdateExtraCardsState();
		}
		IsUndoing = true;
		DeselectUnit();
		SelectedCard = null;
		// A running artifact damage action is stopped before undoing, then the game state is
		// re-checked against the restored board.
		if (currentTurn.ActionToDo is ArtifactsDamagingAction)
		{
			currentTurn.StopCurrentAction();
		}
		currentTurn.UndoLastAction();
		EventController.SendMessage(EventNames.OnHaveNotActionsForUndo);
		EventController.SendMessage(EventNames.OnCanNotUndo);
		CheckGameState();
		IsUndoing = false;
	}

	/**
	 * Count of actions done in current turn
	 */
	public int GetActionsCount()
	{
		return currentTurn != null ? currentTurn.ActionsCount : 0;
	}

	/**
	 * Count of actions left in current turn
	 */
	public int GetActionsLeft()
	{
		if (currentTurn == null)
		{
			// Example: with a maximum of 3 and 1 action made, 2 are left. Without a turn, the full
			// maximum is left.
			return GameSettings.Instance.maxActionsPerTurn;
		}
		return GameSettings.Instance.maxActionsPerTurn - currentTurn.ActionsCount;
	}

	/**
	 * Add action to current turn
	 */
	public GameAction AddAction(GameAction action)
	{
		if (currentTurn != null)
		{
			// Without a current turn the action still runs but is not recorded for undo.
			currentTurn.AddAction(action);
		}
		// An action is applied when it finishes executing; the replay listener hears it as well.
		action.ActionFinished += OnActionFinished;
		return action;
	}

	private void OnActionFinished(GameAction action)
	{
		// The first event drives OnGameActionApplied (skip reset, challenge counting, auto end);
		// the second drives OnGameActionExecuted, which sends blitz moves.
		EventController.SendMessage<GameAction>(EventNames.OnGameActionApplied, action);
		EventController.SendMessage<GameAction>(EventNames.OnReplayAction, action);
	}

	/**
	 * Execute command or queue it to current action
	 */
	public void ExecuteCommand(GameCommand command)
	{
		// Queued behind the running action when the command allows it; otherwise it runs at once.
		if (currentTurn != null && currentTurn.ActionToDo != null && command.CanBeQueued)
		{
			currentTurn.ActionToDo.executeCommand(command);
		}
		else
		{
			command.execute();
		}
	}

	/**
	 * New deck with cards
	 */
	public static Deck NewDeck(int teamId, List<Card> cardIdList)
	{
		// Builds a deck from the team prefab, adds the cards and fills the hand.
		Deck deck = Deck.GetDeckPrefabForTeam(teamId);
		deck.cards.AddRange(cardIdList);
		deck.FillHand(true);
		return deck;
	}

	/**
	 * NewDeck
	 */
	public static string NewDeck(int teamId, List<Card> cardIdList, bool isFirst)
	{
		Hand gameHand = new Hand();
		// For the first player the team id is mapped to its deck id. The built deck is serialized
		// into a Hand, destroyed, and returned as JSON.
		Deck gameDeck = NewDeck(!isFirst ? teamId : TeamsConfig.Instance.getTeamById(teamId).deckId, cardIdList);
		gameHand.deck = gameDeck.GetData();
		gameDeck.DestroyDeck();
		return MiniJSON.jsonEncode(gameHand);
	}

	/**
	 * NewDeck
	 */
	public static Hand NewDeckHand(int teamId, List<Card> cardIdList)
	{
		// Same as the overload above but without mapping the id, and it returns the Hand object.
		Deck gameDeck = Deck.GetDeckPrefabForTeam(teamId);
		gameDeck.cards.AddRange(cardIdList);
		gameDeck.FillHand(true);
		Hand gameHand = new Hand();
		gameHand.deck = gameDeck.GetData();
		gameDeck.DestroyDeck();
		return gameHand;
	}

	/**
	 * True if online game is in progress
	 */
	public static bool IsInOnlineMode()
	{
		// True whenever NetworkController holds a current game, whatever gameMode says.
		return NetworkController.Instance != null && NetworkController.Instance.currentGame != null;
	}
	
	/**
	 * True if now is player turn
	 */
	public static bool IsPlayerTurn()
	{
		// Offline this is always true; online, an eligibleMoveForCurrentUser of 0 means it is the
		// opponent's move.
		if (IsInOnlineMode() && NetworkController.Instance.currentGame.eligibleMoveForCurrentUser == 0)
		{
			return false;
		}
		return true;
	}

	/**
	 * True if player input is allowed
	 */
	public bool CheckInput()
	{
		if (IsInputLocked())
		{
			return false;
		}
		// Single player is exempt from the per-turn action cap.
		if (gameMode != GameMode.SinglePlayer && currentTurn != null && currentTurn.ActionsCount >= GameSettings.Instance.maxActionsPerTurn)
		{
			return false;
		}
		if (CurrentGameState != GameState.Playing)
		{
			// Tutorial and challenge block input once the game is decided.
			if (gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge)
			{
				return false;
			}
		}
		return true;
	}

	/**
	 * True if input is locked
	 */
	public bool IsInputLocked()
	{
		// Input is locked during replays, submits, pending tutorial messages, abilities, executing
		// actions and decided hot-seat games.
		if (CurrentGameState != GameState.Playing && gameMode == GameMode.Tutorial)
		{
			return true;
		}
		if (isReplaying || gameStateAutomaton.CurrentState is GameSubmitState || isShowingTutorialMessage)
		{
			return true;
		}
		if (Ability.IsPlayingAbility.Count > 0)
		{
			return true;
		}
		if (currentTurn != null && currentTurn.ActionToDo != null && currentTurn.ActionToDo.IsExecuting)
		{
			return true;
		}
		if (gameMode == GameMode.HotSeat && CurrentGameState != GameState.Playing)
		{
			return true;
		}
		return false;
	}

	/**
	 * True if turn can be ended
	 */
	public bool CanEndTurn()
	{
		// Checks run in order, so a surrender during a real-time replay bypasses the rest.
		if (isSurrendering && isRealTimeReplaying)
		{
			return true;
		}
		if (gameMode == GameMode.Challenge && CurrentGameState != GameState.Playing)
		{
			return false;
		}
		if (gameMode == GameMode.Tutorial && GetActionsLeft() > 0 && !IsAITurn)
		{
			return false;
		}
		if (!IsPlayerTurn() && !IsSurrendering())
		{
			return false;
		}
		// Non-blitz turns need at least one action; a human turn with 0 actions cannot end.
		if (IsPlayerTurn() && GetActionsCount() < 1 && !IsSurrendering() && onlineGameMode == OnlineGameMode.None && !IsAITurn)
		{
			return false;
		}
		if (isReplaying || gameStateAutomaton.CurrentState is GameSubmitState)
		{
			return false;
		}
		if (Ability.IsPlayingAbility.Count > 0)
		{
			return false;
		}
		// A decided game with no action in progress cannot end unless surrendering.
		if (currentTurn != null && currentTurn.ActionToDo == null && CurrentGameState != GameState.Playing && !IsSurrendering())
		{
			return false;
		}
		return true;
	}

	/**
	 * Can we undo the last action now?
	 */
	public bool CanUndoLastAction()
	{
		if (IsAITurn)
		{
			return false;
		}
		if (!IsPlayerTurn())
		{
			return false;
		}
		if (isReplaying || gameStateAutomaton.CurrentState is GameSubmitState)
		{
			return false;
		}
		if (currentTurn != null && currentTurn.ActionToDo != null && currentTurn.ActionToDo.IsExecuting)
		{
			return false;
		}
		if (Ability.IsPlayingAbility.Count > 0)
		{
			return false;
		}
		// In a tutorial step other than the undo step, undo is refused.
		if (gameMode == GameMode.Tutorial && TutorialAI.Instance.CurrentAction != null && TutorialAI.Instance.CurrentAction.actionUID != GameActionData.UNDO_ACTION_UID)
		{
			return false;
		}
		return true;
	}

	/**
	 * Can we Undo now?
	 */
	private bool CanUndo()
	{
		// Runs from LateUpdate and waits until no replay, submit, action, ability or HUD animation
		// is busy.
		if (!isUndoRequested || isReplaying || gameStateAutomaton.CurrentState is GameSubmitState)
		{
			return false;
		}
		if (currentTurn != null && currentTurn.ActionToDo != null && currentTurn.ActionToDo.IsExecuting)
		{
			return false;
		}
		if (Ability.IsPlayingAbility.Count > 0)
		{
			return false;
		}
		if (HUD.IsReplayAnimationPlaying)
		{
			return false;
		}
		return true;
	}

	/**
	 * True if current action can be skipped
	 */
	public bool CanSkipAction()
	{
		// An opponent's executing action can be skipped during a real-time replay; otherwise only
		// the player's own executing action or playing ability can.
		if (!IsPlayerTurn() && isRealTimeReplaying && currentTurn != null && currentTurn.ActionToDo != null && currentTurn.ActionToDo.IsExecuting)
		{
			return true;
		}
		if (!IsPlayerTurn())
		{
			return false;
		}
		if (isReplaying || gameStateAutomaton.CurrentState is GameSubmitState)
		{
			return false;
		}
		if (currentTurn != null && currentTurn.ActionToDo != null && currentTurn.ActionToDo.IsExecuting)
		{
			return true;
		}
		if (Ability.IsPlayingAbility.Count > 0)
		{
			return true;
		}
		return false;
	}

	/**
	 * Skip current action
	 */
	public void SkipAction()
	{
		if (!CanSkipAction())
		{
			return;
		}
		// Only raises SkipReplay; the running action or coroutine reacts to it.
		SkipReplay = true;
	}

	/**
	 * Check if game is won or lost
	 */
	public void CheckGameState()
	{
		if (gameMode == GameMode.Challenge || gameMode == GameMode.Tutorial)
		{
			return;
		}
		GameState state = GameState.Playing;
		VictoryType victoryType = VictoryType.None;
		// A side counts as alive with units on the board, otherwise with unit cards in its deck.
		// In hot seat the current side is also alive with any card, and the opponent always is.
		bool currentTeamAlive = BaseUnit.HasUnits(CurrentTeam);
		if (!currentTeamAlive)
		{
			currentTeamAlive = CurrentDeck.HasUnitCards();
		}
		if (gameMode == GameMode.HotSeat && !currentTeamAlive)
		{
			currentTeamAlive = CurrentDeck.HasCards();
		}
		bool opponentTeamAlive = BaseUnit.HasUnits(OpponentsTeam);
		if (!opponentTeamAlive)
		{
			opponentTeamAlive = OpponentsDeck.HasUnitCards();
		}
		if (!opponentTeamAlive)
		{
			opponentTeamAlive = OpponentsDeck.HasCards();
		}
		int currentVictoryUnits = VictoryUnit.GetCount(CurrentTeam);
		int opponentVictoryUnits = VictoryUnit.GetCount(OpponentsTeam);
		if (currentTeamAlive && opponentTeamAlive)
		{
			// Both sides alive and neither holds victory units: the side with an action in
			// progress wins by desecration, otherwise the current side loses. A side without
			// victory units loses while the other keeps some.
			if (currentVictoryUnits == 0 && opponentVictoryUnits == 0)
			{
				if (currentTurn.ActionToDo != null)
				{
					state = GameState.Won;
					victoryType = VictoryType.Desecration;
				}
				else
				{
					state = GameState.Lost;
				}
			}
			else if (currentVictoryUnits == 0)
			{
				state = GameState.Lost;
			}
			else if (opponentVictoryUnits == 0)
			{
				state = GameState.Won;
				victoryType = VictoryType.Desecration;
			}
		}
		else if (!currentTeamAlive && !opponentTeamAlive)
		{
			// Both sides out: more victory units wins; with equal counts the side with an action
			// in progress wins.
			if (currentVictoryUnits == opponentVictoryUnits)
			{
				if (currentTurn.ActionToDo != null)
				{
					state = GameState.Won;
					victoryType = VictoryType.Elimination;
				}
				else
				{
					state = GameState.Lost;
				}
			}
			else if (currentVictoryUnits < opponentVictoryUnits)
			{
				state = GameState.Lost;
			}
			else if (currentVictoryUnits > opponentVictoryUnits)
			{
				state = GameState.Won;
				victoryType = VictoryType.Elimination;
			}
		}
		else if (!currentTeamAlive)
		{
			state = GameState.Lost;
		}
		else if (!opponentTeamAlive)
		{
			state = GameState.Won;
			victoryType = VictoryType.Elimination;
		}
		// A decided game is not flipped to the opposite result.
		if (CurrentGameState == GameState.Won && state == GameState.Lost)
		{
			return;
		}
		if (CurrentGameState == GameState.Lost && state == GameState.Won)
		{
			return;
		}
		CurrentGameState = state;
		if (victoryType != VictoryType.None)
		{
			AchievementsController.Instance.RegisterWinner(victoryType, CurrentTeam, OpponentsTeam);
		}
	}

	/**
	 * Called when unit is dying
	 */
	private void OnUnitDying(BaseUnit unit)
	{
		// Skipped during replay and undo, where deaths come from reconstructing the board.
		if (!isReplaying && !IsUndoing)
		{
			CheckGameState();
		}
	}

	public bool IsReplaying()
	{
		return isReplaying;
	}

	public bool IsUndoInProgress()
	{
		return IsUndoing;
	}

	public bool IsSurrendering()
	{
		return isSurrendering;
	}

	/**
	 * True if there is a game to join.
	 */
	public bool HasGameToJoin()
	{
		// A cached game to join is offered only during the opponent's turn.
		return currentGameReference != null && !IsPlayerTurn();
	}

	/**
	 * True if there is cached game to join.
	 */
	public bool HasGameToJoinCached()
	{
		return !(NetworkController.Instance.Current == null);
	}

	/**
	 * Add extra cards of online game to deck
	 */
	public void AddExtraCards(Deck deck, bool isOpponent)
	{
		if (isOpponent)
		{
			// Each opponent extra card with a positive counter is cloned from the config and
			// appended.
			if (NetworkController.Instance != null && NetworkController.Instance.currentGame != null && NetworkController.Instance.currentGame.opponentExtraCards != null)
			{
				foreach (CardProfile profile in NetworkController.Instance.currentGame.opponentExtraCards)
				{
					if (profile.Counter > 0)
					{
						ExtraCardConfig config = ExtraCardsConfig.Instance.GetConfigBySKU(profile.sku);
						if (config != null)
						{
							Card card = ExtraCardsConfig.Instance.GetCardByUID(config.UID);
							if (card != null)
							{
								card = (Instantiate(card.gameObject) as GameObject).GetComponent<Card>();
								card.Counter = profile.Counter;
								card.deck = deck;
								deck.cards.Add(card);
							}
						}
					}
				}
			}
		}
		else if (NetworkController.Instance != null && NetworkController.Instance.currentGame != null && NetworkController.Instance.currentGame.extraCards != null)
		{
			// Own extra cards with a positive counter are removed first, iterating backwards so
			// removals do not skip entries. The server's extra cards are then added, so repeated
			// calls do not duplicate them.
			for (int i = deck.cards.Count - 1; i >= 0; i--)
			{
				if (deck.cards[i].IsExtra && deck.cards[i].Counter > 0)
				{
					deck.cards[i].Destroy();
					deck.cards.Remove(deck.cards[i]);
				}
			}
			foreach (CardProfile profile in NetworkController.Instance.currentGame.extraCards)
			{
				if (profile.Counter > 0)
				{
					ExtraCardConfig config = ExtraCardsConfig.Instance.GetConfigBySKU(profile.sku);
					if (config != null)
					{
						Card card = ExtraCardsConfig.Instance.GetCardByUID(config.UID);
						if (card != null)
						{
							card = (Instantiate(card.gameObject) as GameObject).GetComponent<Card>();
							card.Counter = profile.Counter;
							card.deck = deck;
							deck.cards.Add(card);
						}
					}
				}
			}
			if (HUD.Instance != null)
			{
				HUD.Instance.RedrawExtraCards();
			}
		}
	}

	/**
	 * Spawn online game
	 */
	private void SpawnOnlineGame(bool keepPlayerDeck)
	{
		BaseUnit.ResetUIDs();
		GameResponse game = NetworkController.Instance.currentGame;
		if (game == null)
		{
			SceneLoader.LoadMainMenu();
			return;
		}
		Hand hand = MiniJsonExtensions.toObject<Hand>(game.hand);
		Hand opponentHand = MiniJsonExtensions.toObject<Hand>(game.opponentHand);
		// The first player plays TEAM_1, the second TEAM_2. With unit teams, the ids are mapped to
		// deck ids through TeamsConfig.
		if (game.isFirstPlayer)
		{
			currentTeam = Team.TEAM_1;
			ownTeam = currentTeam;
			if (NetworkController.Instance.Current.useUnitTeams)
			{
				TeamId2 = TeamsConfig.Instance.getTeamById(game.opponentTeamId).deckId;
				TeamId1 = TeamsConfig.Instance.getTeamById(game.teamId).deckId;
			}
			else
			{
				TeamId2 = game.opponentTeamId;
				TeamId1 = game.teamId;
			}
			// keepPlayerDeck keeps the player's current deck and hand; the opponent's deck is
			// rebuilt in every case.
			if (!keepPlayerDeck)
			{
				Deck1 = Deck.GetDeckPrefabForTeam(TeamId1);
				Deck1.LoadData(hand.deck);
			}
			AddExtraCards(Deck1, false);
			Deck2 = Deck.GetDeckPrefabForTeam(TeamId2);
			Deck2.LoadData(opponentHand.deck);
			AddExtraCards(Deck2, true);
		}
		else
		{
			currentTeam = Team.TEAM_2;
			ownTeam = currentTeam;
			if (NetworkController.Instance.Current.useUnitTeams)
			{
				TeamId1 = TeamsConfig.Instance.getTeamById(game.opponentTeamId).deckId;
				TeamId2 = TeamsConfig.Instance.getTeamById(game.teamId).deckId;
			}
			else
			{
				TeamId1 = game.opponentTeamId;
				TeamId2 = game.teamId;
			}
			Deck1 = Deck.GetDeckPrefabForTeam(TeamId1);
			Deck1.LoadData(opponentHand.deck);
			AddExtraCards(Deck1, true);
			if (!keepPlayerDeck)
			{
				Deck2 = Deck.GetDeckPrefabForTeam(TeamId2);
				Deck2.LoadData(hand.deck);
			}
			AddExtraCards(Deck2, false);
		}
		// Turn data takes precedence over the round's starting map.
		if (!String.IsNullOrEmpty(game.turnData))
		{
			CurrentMap = MiniJsonExtensions.toObject<Map>(game.turnData);
		}
		else
		{
			CurrentMap = MiniJsonExtensions.toObject<Map>(game.currentRoundDataMap);
		}
		BaseUnit.lastUID = CurrentMap.lastUID;
		if (!isRealTimeReplaying)
		{
			// Units are reloaded from the saved grid only when keeping the deck and not in a
			// real-time replay.
			if (keepPlayerDeck && CurrentMap.grid != null)
			{
				GridManager.Instance.Grid.LoadUnits(CurrentMap.grid);
			}
		}
		if (!String.IsNullOrEmpty(game.statsEvents) && !isRealTimeReplaying)
		{
			StatsController.registeredEvents = MiniJsonExtensions.hashtableFromJson(game.statsEvents);
		}
		else if (!String.IsNullOrEmpty(game.statsEvents) && isRealTimeReplaying)
		{
			// During a real-time replay, stats are merged by adding counts; a stored 2 plus an
			// incoming 3 gives 5.
			Hashtable events = MiniJsonExtensions.hashtableFromJson(game.statsEvents);
			foreach (DictionaryEntry entry in events)
			{
				if (StatsController.registeredEvents.ContainsKey(entry.Key))
				{
					StatsController.registeredEvents[entry.Key] = (int)StatsController.registeredEvents[entry.Key] + (int)entry.Value;
				}
				else
				{
					StatsController.registeredEvents[entry.Key] = entry.Value;
				}
			}
		}
		else
		{
			StatsController.registeredEvents = new Hashtable();
		}
		AchievementsController.InitNewGame();
	}

	/**
	 * Called when game action was applied
	 */
	private void OnGameActionApplied(GameAction gameAction)
	{
		// Outside replays, each applied action clears the skip flag, which TimeOutDamageCoroutine
		// waits on.
		if (!IsReplaying())
		{
			SkipReplay = false;
		}

		// Challenge hint usage counts the player's own actions, not per-turn actions.
		if (gameMode == GameMode.Challenge && !IsAITurn && !(gameAction is PerTurnAction))
		{
			usedActionsCount++;
		}

		StartCoroutine(CheckChallengeEndCoroutine());
		EventController.SendMessage<int>(GameAction.SetUndoMove, GetActionsLeft());

		// In blitz, reaching the action maximum with the timer running ends the turn
		// automatically.
		if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz && IsPlayerTurn() && GetActionsCount() == GameSettings.Instance.maxActionsPerTurn && isTurnTimerStarted)
		{
			StartCoroutine(AutoEndTurnCoroutine());
		}
	}

	/**
	 * End turn automatically when no actions are left
	 */
	private IEnumerator AutoEndTurnCoroutine()
	{
		isAutoBattle = true;
		// The state is checked first so a won or lost game is settled before ending.
		CheckGameState();
		while (!CanEndTurn())
		{
			yield return null;
		}
		yield return new WaitForSeconds(1f);
		EventController.SendMessage(EventNames.OnMaximumTurnTimerReached);
		isAutoBattle = false;
		EndTurn();
	}

	/**
	 * Check challenge end when abilities are finished
	 */
	private IEnumerator CheckChallengeEndCoroutine()
	{
		// Waits until abilities finish so goal checks see the final board.
		while (Ability.IsPlayingAbility.Count > 0)
		{
			yield return null;
		}
		CheckChallengeEnd();
	}

	/**
	 * Return count of stars for challenge
	 */
	public int GetStarsCount()
	{
		if (gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge)
		{
			bool playerGoalReached = gameData2.IsPlayerGoalReached();
			bool aiGoalReached = gameData2.IsAIGoalReached();
			if (!IsAITurn && playerGoalReached || IsAITurn && aiGoalReached)
			{
				Challenge challengeByUID = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID);
				// Non-tutorial challenges give Max(3 - turn / 2, 1) stars: turns 0 and 1 give 3,
				// turns 2 and 3 give 2, turn 4 and later give 1. Tutorial-type missions always
				// give 3.
				int stars = (challengeByUID != null && challengeByUID.MissionType != TypeOfMission.Tutorial) ? Mathf.Max(3 - numberCurrentTurn / 2, 1) : 3;
				return stars;
			}
		}
		return 0;
	}

	/**
	 * Check if tutorial or challenge is finished
	 */
	public void CheckChallengeEnd()
	{
		// Checked only while Playing. Reaching a goal on the matching side's turn records
		// completion or stars; the other two branches pause the game and schedule the lose message
		// one second later.
		if (CurrentGameState == GameState.Playing)
		{
			if (gameMode == GameMode.Tutorial || gameMode == GameMode.Challenge)
			{
				bool playerGoalReached = gameData2.IsPlayerGoalReached();
				bool aiGoalReached = gameData2.IsAIGoalReached();
				if (!IsAITurn && playerGoalReached)
				{
					Challenge challengeByUID = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID);
					int stars = (challengeByUID != null && challengeByUID.MissionType != TypeOfMission.Tutorial) ? Mathf.Max(3 - numberCurrentTurn / 2, 1) : 3;
					if (gameMode == GameMode.Tutorial && challengeByUID == null)
					{
						TutorialsConfigCacheManager.Instance.MarkCompleted(MapUID);
					}
					if (gameMode == GameMode.Challenge || challengeByUID != null)
					{
						ChallengesConfigCacheManager.Instance.SetTutorialStars(MapUID, stars);
					}
					CurrentGameState = GameState.Won;
					Victory();
					EventController.SendMessage(EventNames.OnCloseEndGamePopup);
				}
				else if (playerGoalReached)
				{
					Invoke("IM_ShowLoseChallengeMessage", 1f);
					CurrentGameState = GameState.Won;
					HUD.Instance.OnPauseButtonClicked(null);
					Lose();
				}
				else if (IsAITurn && aiGoalReached)
				{
					Challenge challengeByUID = ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID);
					int stars = (challengeByUID != null && challengeByUID.MissionType != TypeOfMission.Tutorial) ? Mathf.Max(3 - numberCurrentTurn / 2, 1) : 3;
					if (gameMode == GameMode.Tutorial && challengeByUID == null)
					{
						TutorialsConfigCacheManager.Instance.MarkCompleted(MapUID);
					}
					if (gameMode == GameMode.Challenge || challengeByUID != null)
					{
						ChallengesConfigCacheManager.Instance.SetTutorialStars(MapUID, stars);
					}
					CurrentGameState = GameState.Lost;
					Victory();
					EventController.SendMessage(EventNames.OnCloseEndGamePopup);
				}
				else if (aiGoalReached)
				{
					Invoke("IM_ShowLoseChallengeMessage", 1f);
					CurrentGameState = GameState.Lost;
					HUD.Instance.OnPauseButtonClicked(null);
					Lose();
				}
			}
		}
	}

	public void IM_ShowLoseChallengeMessage()
	{
		GameObject message = (GameObject)Instantiate(ResourcesHelper.Load(ResourcesPath.LOSE_CHALLENGE, typeof(GameObject)) as GameObject);
		// Choice one restarts the challenge; cancel shows the radial undo. The background comes
		// from the challenge's pack.
		message.GetComponent<MultiButtonsPopup>().Setup(string.Empty, string.Empty, null, string.Empty, null, RestartChallenge);
		message.GetComponent<MultiButtonsPopup>().onCancel = OnLoseMessageCancel;
		message.GetComponent<MultiButtonsPopup>().onChoice1 = RestartChallenge;
		message.transform.GetChild(0).Find(UINames.PACK_IMAGE).GetComponent<UITexture>().mainTexture = ResourcesHelper.Load(ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(MapUID).backgroundTexture, typeof(Texture)) as Texture;
		PopupStack.Instance.AddPopUp(message);
	}

	/**
	 * Restart challenge
	 */
	public void RestartChallenge()
	{
		PopupStack.Instance.Clear();
		// Reselects the same challenge before reloading the game scene.
		EventController.SendMessage<Challenge>(EventNames.OnChallengeSelect, ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID));
		SceneLoader.LoadGame();
	}

	private void OnLoseMessageCancel()
	{
		RadialUndo.Instance.Show(true);
		PopupStack.Instance.Clear();
	}

	/**
	 * Swap teams
	 */
	private void SwapTeam()
	{
		// Any value other than TEAM_1 becomes TEAM_1.
		currentTeam = (currentTeam == Team.TEAM_1) ? Team.TEAM_2 : Team.TEAM_1;
	}

	/**
	 * True if games list must be checked
	 */
	private bool NeedCheckGamesList()
	{
		if (!IsInOnlineMode())
		{
			return false;
		}
		// Blitz does not poll the games list.
		if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz)
		{
			return false;
		}
		if (IsPlayerTurn())
		{
			return false;
		}
		return true;
	}

	/**
	 * True if current game must be checked
	 */
	private bool NeedCheckCurrentGame()
	{
		if (!IsInOnlineMode())
		{
			return false;
		}
		if (IsPlayerTurn())
		{
			return false;
		}
		if (isSurrendering)
		{
			return false;
		}
		if (CurrentGameState != GameState.Playing)
		{
			return false;
		}
		return true;
	}

	/**
	 * Pause/unpause game
	 */
	public bool IsPause
	{
		get
		{
			return isPaused;
		}
		set
		{
			// Freezing Time.timeScale stops scaled time; the turn timer uses real time and keeps
			// running.
			if (value != isPaused)
			{
				isPaused = value;
				Time.timeScale = !isPaused ? 1f : 0f;
				EventController.SendMessage<bool>(EventNames.OnGamePauseStateChange, isPaused);
			}
		}
	}

	/**
	 * Is pause static
	 */
	public static bool IsPauseStatic()
	{
		if (instance == null)
		{
			// Safe to call when no controller exists; returns false then.
			return false;
		}
		return instance.isPaused;
	}

	/**
	 * Clear all static things
	 */
	static private void ClearAllStatics()
	{
		// Resets static state on these classes between battles.
		Ability.Clear();
		CharacterAnimation.resetPlayingAnimationsOnce();
		BaseUnit.ClearAllUnits();
		GameAction.Clear();
		CameraFollow.Clear();
	}

	/**
	 * Load hot seat game from PlayerPrefs
	 */
	private void LoadHotSeatGame()
	{
		string gameReplay = PlayerPrefsExt.GetString(PPConst.GameData, null);
		GameData gameData = new GameData();
		// With no save, a default GameData is loaded.
		if (!String.IsNullOrEmpty(gameReplay))
		{
			gameData = MiniJsonExtensions.toObject<GameData>(gameReplay);
		}
		LoadGame(gameData);
	}

	/**
	 * Spawn the game
	 */
	private void LoadGame(GameData gameData)
	{
		TeamId1 = gameData.team1Id;
		TeamId2 = gameData.team2Id;
		numberCurrentTurn = gameData.numberCurrentTurn;
		Deck1 = Deck.GetDeckPrefabForTeam(TeamId1);
		Deck1.LoadData(gameData.SaveDeck1.deck);
		Deck2 = Deck.GetDeckPrefabForTeam(TeamId2);
		Deck2.LoadData(gameData.SaveDeck2.deck);
		CurrentMap = gameData.CurrentMap;
		BaseUnit.lastUID = CurrentMap.lastUID;
		// The saved first-player flag decides which side moves, and that side becomes the own
		// team.
		if (gameData.isFirstPlayer)
		{
			currentTeam = Team.TEAM_1;
		}
		else
		{
			currentTeam = Team.TEAM_2;
		}
		ownTeam = CurrentTeam;
	}

	/**
	 * Save game to PlayerPrefs
	 */
	public static void SaveGame(GameData gameData)
	{
		PlayerPrefsExt.SetString(PPConst.GameData, MiniJSON.jsonEncode(gameData));
		PlayerPrefsExt.Save();
	}
	
	/**
	 * True if game was saved.
	 */
	public static bool IsGameSaved()
	{
		return PlayerPrefsExt.HasKey(PPConst.GameData);
	}

	/**
	 * Quit game and go to main menu
	 */
	public void Quit()
	{
		PopupStack.Instance.Clear();
		SceneLoader.LoadMainMenu();
	}
	
	/**
	 * Go to next tutorials
	 */
	public void ToNextTutorial()
	{
		// A next-tutorial UID of -1 means there is none, and nothing happens.
		if (TutorialsConfigCacheManager.Instance.GetNextTutorialsUID(MapUID) == -1)
			return;
		PopupStack.Instance.Clear();
		MapUID = TutorialsConfigCacheManager.Instance.GetNextTutorialsUID(MapUID);
		gameMode = GameMode.Tutorial;
		EventController.SendMessage<TutorialConfig>(EventNames.OnToNextTutorialSelect, TutorialsConfigCacheManager.Instance.GetTutorialByUID(MapUID));
		SceneLoader.LoadGame();
	}

	/**
	 * Undo actions of current turn
	 */
	public void ForceUndo(int moves)
	{
		IsUndoing = true;
		// Undoes up to the given number of actions; asking for 5 with 2 made undoes 2.
		for (; currentTurn.ActionsCount > 0 && moves > 0; moves--)
		{
			currentTurn.UndoLastAction();
		}
		
		EventController.SendMessage(EventNames.OnHaveNotActionsForUndo);
		EventController.SendMessage(EventNames.OnCanNotUndo);
		IsUndoing = false;
		if (CurrentGameState == GameState.Lost || CurrentGameState == GameState.Won)
		{
			CurrentGameState = GameState.Playing;
		}
		// An emptied turn restarts, which replays stored actions where the mode needs it.
		if (currentTurn.ActionsCount == 0)
		{
			StartNextTurn();
		}
	}

	/**
	 * Stop showing tutorial message
	 */
	private void StopTutorialMessage()
	{
		// Stopping by name works because ShowTutorialMessage starts the coroutine by name.
		StopCoroutine("SC_ShowTutorialMessage");
		isShowingTutorialMessage = false;
	}

	/**
	 * Show tutorial message
	 */
	public void ShowTutorialMessage(TutorialMessage message)
	{
		StopCoroutine("SC_ShowTutorialMessage");
		StartCoroutine("SC_ShowTutorialMessage", message);
	}

	public IEnumerator SC_ShowTutorialMessage(TutorialMessage message)
	{
		// Input stays locked through the delay until the popup is shown.
		isShowingTutorialMessage = true;
		if (message.Duration > 0f)
		{
			yield return new WaitForSeconds(message.Duration);
		}
		GameObject popup = (GameObject)Instantiate(ResourcesHelper.Load(ResourcesPath.TUTORIAL_TEACHER, typeof(GameObject)) as GameObject);
		popup.GetComponent<Popup>().onCancel = () => OnTutorialMessageClosed(popup);
		popup.GetComponent<TutorialTeacherPopup>().ApplyMessage(message, ChallengesConfigCacheManager.Instance.GetChallengeByUID(MapUID).teacher);
		PopupStack.Instance.AddPopUp(popup);
		isShowingTutorialMessage = false;
	}

	/**
	 * Replay received blitz moves or start turn timer
	 */
	private void CheckRealTimeReplay()
	{
		if (gameMode != GameMode.Online || onlineGameMode == OnlineGameMode.None)
		{
			return;
		}
		if (IsPlayerTurn())
		{
			// With moves queued on the player's turn: if the opponent's real-time turn finished,
			// they are dropped and a real-time replay fetches them fresh; otherwise they replay as
			// own moves. This method is the replay's callback, so it repeats until nothing is
			// queued, then starts the timer.
			if (moveDataList.Count > 0 && !isMyActionsReplay)
			{
				if (isRealTimeTurnFinished)
				{
					moveDataList.Clear();
					isRealTimeReplaying = true;
				}
				else
				{
					isMyActionsReplay = true;
				}
				replayCoroutine = StartCoroutine(ReplayTurnCoroutine(CheckRealTimeReplay));
				return;
			}
			moveDataList.Clear();
			isMyActionsReplay = false;
			isRealTimeTurnFinished = false;
			StartTurnTimer();
			// If game time is already used up, time-out damage is applied straight away.
			if (GameTimeLeft == 0 && !CurrentTurn.IsEnded())
			{
				StartCoroutine(TimeOutDamageCoroutine(null));
			}
		}
	}

	/**
	 * Start turn timer
	 */
	public void StartTurnTimer()
	{
		if (gameMode != GameMode.Online || onlineGameMode == OnlineGameMode.None || isTurnTimerStarted || IsReplaying())
		{
			return;
		}
		isTurnTimerStarted = true;
		isTurnTimerPaused = false;
		EventController.SendMessage(EventNames.OnTurnTimerStarted);
		// Restores saved seconds when present, otherwise uses the maximum, and clamps the current
		// value to that. A timer of 65 with 40 saved becomes 40; with nothing saved and a maximum
		// of 60 it becomes 60.
		TurnTimer = Mathf.Clamp(TurnTimer, 0f, (float)(PlayerPrefsExt.GetInt(PPConst.humiliationModeTurnTimer, -1) != -1 ? PlayerPrefsExt.GetInt(PPConst.humiliationModeTurnTimer) : NetworkController.Instance.currentGame.maximumTimePerTurn));
	}

	/**
	 * Update turn timer
	 */
	private void CheckTurnTimer()
	{
		if (gameMode != GameMode.Online || onlineGameMode == OnlineGameMode.None)
		{
			return;
		}
		float realTimeNow = Time.realtimeSinceStartup;
		if (!IsGameActionAwaitServer() && !IsTurnTimerPaused)
		{
			// Subtracts the real time since the last call.
			TurnTimer = TurnTimer - (realTimeNow - lastTimerUpdateTime);
		}
		if (IsGameActionAwaitServer() && !IsTurnTimerPaused)
		{
			// Pausing is automatic here, but resuming is not.
			IsTurnTimerPaused = true;
		}
		lastTimerUpdateTime = realTimeNow;
	}

	private void PerformTimeOutSkipAction()
	{
		// Only the player's own live turn with the timer running is ended on time-out.
		if (IsPlayerTurn() && !IsGameActionAwaitServer() && !IsRealTimeReplaying && IsTurnTimerStarted)
		{
			StartCoroutine(TimeOutEndTurnCoroutine());
		}
	}

	/**
	 * End turn as soon as it is possible
	 */
	private IEnumerator TimeOutEndTurnCoroutine()
	{
		if (!IsInOnlineMode() || onlineGameMode != OnlineGameMode.Blitz)
		{
			yield break;
		}
		while (!CanEndTurn())
		{
			// Keeps skipping replays and actions each frame until the turn may end.
			if (isReplaying)
			{
				SkipReplay = true;
			}
			else if (CanSkipAction())
			{
				SkipAction();
			}
			yield return null;
		}
		EventController.SendMessage(EventNames.OnMaximumTurnTimerReached);
		EndTurn();
	}

	/**
	 * Called when the turn was not accepted
	 */
	private void OnTurnRejected()
	{
		// Runs on OnInterstitialLoadFinished. If the server has not advanced and undo is allowed,
		// an undo is requested. Otherwise the submitted turn is rolled back, the surrender is
		// cancelled and the server's result is shown.
		if (NetworkController.Instance.currentGame.numberOfActions == onlineGameData.numberOfActions && NetworkController.Instance.Current.canUndo)
		{
			UndoMove();
		}
		else
		{
			isSurrendering = false;
			IsUndoing = true;
			gameTurns.Peek().Undo();
			gameTurns.Pop();
			IsUndoing = false;
			int winner = NetworkController.Instance.currentGame.winner;
			if (winner > 0)
			{
				CurrentGameState = GameState.Won;
				Victory();
			}
			else if (winner < 0)
			{
				CurrentGameState = GameState.Lost;
				Lose();
			}
		}
	}

	/**
	 * Check if game time is out
	 */
	private void PerformTimeOutSkipActionCheck(Callback callback)
	{
		if (IsPlayerTurn() && !CurrentTurn.IsEnded())
		{
			if (CanSkipAction())
			{
				SkipReplay = true;
			}
			// During a replay only the skip is requested; CheckRealTimeReplay applies the damage
			// later.
			if (IsReplaying())
			{
				SkipReplay = true;
				return;
			}
			StartCoroutine(TimeOutDamageCoroutine(callback));
		}
	}

	/**
	 * Apply damage for game time out
	 */
	private IEnumerator TimeOutDamageCoroutine(Callback callback)
	{
		// Waits for the skip to be consumed, pauses the timer, then runs the damage action. Its
		// completion goes through OnTimeOutDamageApplied along with the callback.
		while (SkipReplay)
		{
			yield return null;
		}
		IsTurnTimerPaused = true;
		ArtifactsDamagingAction damagingAction = new ArtifactsDamagingAction();
		damagingAction.ActionFinished += gameAction => OnTimeOutDamageApplied(gameAction, callback);
		AddAction(damagingAction).Execute();
	}

	/**
	 * Show completed daily quests
	 */
	private void ShowCompletedDailyQuests()
	{
		// Nothing is shown with no completed quests or during a scene load.
		if (CompleatedDailyQuestsContainer.Instance.CompletedQuests.Count == 0 || SceneLoader.Instance.IsLoading)
		{
			return;
		}
		if (completedDailyQuestsPopup != null && completedDailyQuestsPopup.activeInHierarchy)
		{
			completedDailyQuestsPopup.GetComponent<DailyQuestsCompletedPopup>().Show(CompleatedDailyQuestsContainer.Instance.CompletedQuests);
			return;
		}
		completedDailyQuestsPopup = (GameObject)Instantiate(dailyQuestsCompleatedPopup);
		completedDailyQuestsPopup.transform.parent = gameObject.transform;
		completedDailyQuestsPopup.GetComponent<DailyQuestsCompletedPopup>().Show(CompleatedDailyQuestsContainer.Instance.CompletedQuests);
	}

	/**
	 * Show daily quests if some of them are not completed
	 */
	private void OnGetDallyQuests(DailyQuestsResponse response)
	{
		int notCompleted = 0;
		// A quest counts as open while its progress is below its target.
		foreach (DailyQuest quest in response.quests)
		{
			if (quest.progress < quest.target)
			{
				notCompleted++;
			}
		}
		if (notCompleted == 0)
		{
			return;
		}
		GameObject popup = (GameObject)Instantiate(dailyQuestsPopup);
		popup.GetComponentInChildren<DailyQuestsPopup>().Show(response);
		PopupStack.Instance.AddPopUp(popup);
	}

	/**
	 * Send last action of blitz turn to server
	 */
	private void SendBlitzMove()
	{
		List<GameActionData> actions = CurrentTurn.GetActionsData();
		if (actions.Count > 0)
		{
			Request request = NetworkController.Instance.CreateRequest();
			request.InitMoveBlitz();
			request.AddParameter(RequestParams.ELIGIBLE_MOVE, NetworkController.Instance.currentGame.eligibleMoveForCurrentUser);
			request.AddParameter(RequestParams.ACTIONS_COUNT, actions.Count);
			// Sends only the latest action, together with the running action count.
			request.AddParameter(RequestParams.LAST_ACTION, actions[actions.Count - 1].ToJsonString());
			request.AddParameter(RequestParams.GAME_ID, NetworkController.Instance.Current.Id);
			NetworkController.Instance.SendRequest(request);
		}
	}

	/**
	 * Called when game action was executed
	 */
	private void OnGameActionExecuted(GameAction gameAction)
	{
		// Only the player's own live blitz actions are sent, and per-turn actions are not.
		if (IsInOnlineMode() && onlineGameMode == OnlineGameMode.Blitz && IsPlayerTurn() && !IsReplaying() && !(gameAction is PerTurnAction))
		{
			SendBlitzMove();
		}
	}

	/**
	 * Called when opponent blitz move received
	 */
	private void OnMoveBlitzResponseReceive(MoveBlitzResponce response)
	{
		if (isMyActionsReplay || !IsRealTimeReplaying)
		{
			return;
		}
		// Moves must arrive in sequence: with the last index at 4, move 5 is queued, while move 7
		// triggers a full move request. Actions with actionUID 4 are accepted regardless of index.
		if (response.moveIndex - lastReceivedMoveIndex == 1 || response.action.actionUID == 4)
		{
			lastReceivedMoveIndex = response.moveIndex;
			moveDataList.Add(response.action);
		}
		else
		{
			Debug.LogWarning(LogMessages.BLITZ_MOVE_OUT_OF_ORDER);
			NetworkController.Instance.ReplayGame(RetryRequestMoves);
		}
	}

	/**
	 * Show popup to accept move on tile
	 */
	private void ShowAcceptMovePopup(Tile tile)
	{
		HideAcceptMovePopup();
		acceptMovePopupInstance = (GameObject)Instantiate(acceptMovePopup);
		// The popup follows the tile on screen with zoom, and its trigger calls OnMoveAccepted for
		// that tile.
		acceptMovePopupInstance.AddComponent<UIFollow2>().target = GridManager.Instance.GetTileBehaviourfromList(tile).transform;
		acceptMovePopupInstance.GetComponent<UIFollow2>().NeedZoom = true;
		EventDelegate.Add(acceptMovePopupInstance.GetComponent<MoveAcceptPopup>().triger.onClick, new EventDelegate.Callback(() => OnMoveAccepted(tile)));
	}

	/**
	 * Show popup to accept move on object
	 */
	private void ShowAcceptMovePopup(GameObject parent, Callback onAccept)
	{
		HideAcceptMovePopup();
		acceptMovePopupInstance = (GameObject)Instantiate(acceptMovePopup);
		// Attached to a UI object; accepting marks the move accepted, runs the callback and closes
		// the popup.
		acceptMovePopupInstance.transform.parent = parent.transform;
		acceptMovePopupInstance.transform.localPosition = Vector3.zero;
		EventDelegate.Add(acceptMovePopupInstance.GetComponent<MoveAcceptPopup>().triger.onClick, new EventDelegate.Callback(() =>
		{
			SetMoveAccepted(true);
			if (onAccept != null)
			{
				onAccept();
			}
			HideAcceptMovePopup();
		}));
	}

	private void HideAcceptMovePopup()
	{
		if (acceptMovePopupInstance != null)
		{
			Destroy(acceptMovePopupInstance);
		}
	}

	/**
	 * Called when moves of game received
	 */
	private void OnGameResponse(GameResponse response)
	{
		movesReceived = true;
		isWaitingForMoves = false;
		// A response with no new moves is ignored, but the waiting flags are still cleared.
		if (lastReceivedMoveIndex == response.movesCount)
		{
			return;
		}
		GameActionData[] moves = response.moveDataList;
		if (moves == null || moves.Length == 0)
		{
			return;
		}
		// Appends the moves not yet queued. Example: the last index is 3, the server count is 5
		// and 5 moves came, so moves[3] and moves[4] are added. When the count differs from the
		// array length, appending starts one entry earlier.
		int startIndex = response.movesCount != moves.Length ? lastReceivedMoveIndex - 1 : lastReceivedMoveIndex;
		for (int i = startIndex; i < moves.Length; i++)
		{
			moveDataList.Add(moves[i]);
		}
		lastReceivedMoveIndex = response.movesCount;
	}

	private void UpdateCurrentGameReference()
	{
		// Callback of LoadOnlineGame; re-reads the cached reference.
		currentGameReference = NetworkController.Instance.Current;
	}

	/**
	 * Retry checking of current game
	 */
	private void RetryCheckCurrentGame()
	{
		PopupStack.Instance.Clear();
		CancelInvoke("IM_CheckCurrentGame");
		// Forces an immediate check that shows an error on failure, then repeats every 10 seconds.
		showErrorOnCheckFail = true;
		forceCheckCurrentGame = true;
		InvokeRepeating("IM_CheckCurrentGame", 0f, 10f);
	}

	private static void ClosePopups()
	{
		PopupStack.Instance.Clear();
	}

	/// <summary>
	/// One stored record of hint progress per challenge: its UID, the actions used and the hint
	/// step reached.
	/// </summary>
	public class HintsInfo : JsonInterface
	{
		public int uid;
		public int count;
		public int step;

		public HintsInfo()
		{
			uid = 0;
			count = 0;
			step = 0;
		}

		public HintsInfo(int uid, int count, int step)
		{
			this.uid = uid;
			this.count = count;
			this.step = step;
		}

		public override void FromJson(Hashtable json)
		{
			// Missing keys keep their current values.
			if (json.Contains(JsonKeys.UID))
			{
				uid = (int)json[JsonKeys.UID];
			}
			if (json.Contains(JsonKeys.COUNT))
			{
				count = (int)json[JsonKeys.COUNT];
			}
			if (json.Contains(JsonKeys.STEP))
			{
				step = (int)json[JsonKeys.STEP];
			}
		}

		public override void ToJsonObject(Hashtable json)
		{
			json[JsonKeys.UID] = uid;
			json[JsonKeys.COUNT] = count;
			json[JsonKeys.STEP] = step;
		}
	}

	/// <summary>
	/// Passed to RegisterWinner by CheckGameState; None means no achievement is registered.
	/// </summary>
	public enum VictoryType : int
	{
		None = 0,
		Elimination = 21,
		Desecration = 22,
	}
}

/*
 * A state of the game's finite state automaton that submits the finished turn and reports whether
 * the submit went through. OnStart uses the online mode to decide whether to wait for server
 * events, then announces Submiting. OnUpdate takes snapshots of the deck and map; online it sends
 * the turn, deck and result to the server, and otherwise it marks Success at once and, in hot-seat
 * mode, saves the game locally. Run keeps the state until the status leaves Submiting, which a
 * server event handler or a refused send brings about. RunExitCallback then unsubscribes, heals or
 * releases cards, adopts the new map on success and fires the end callbacks.
 */
using Neon;
using System.Collections.Generic;

public class GameSubmitState : StateBase
{
    public enum SubmitStatus
    {
        Submiting,
        Success,
        Fail
    }

    /// <summary>
    /// Set to Submiting in OnStart; only OnUpdate, a refused send or the server event handlers move
    /// it to Success or Fail.
    /// </summary>
    private GameSubmitState.SubmitStatus currentStatus;

    /// <summary>
    /// Snapshot of the deck's cards taken in OnUpdate. On Fail each card is healed in
    /// RunExitCallback, and the list is cleared and dropped on every exit.
    /// </summary>
    private List<Card> cardRestoreReference;

    /// <summary>
    /// True when the game is online. It decides both whether OnStart subscribes and whether
    /// RunExitCallback unsubscribes, which keeps the two paired.
    /// </summary>
    private bool isTopRankPlayer;

    public Callback submitingCallback;

    public Callback<GameSubmitState.SubmitStatus> submitingEndedCallback;

    /// <summary>
    /// Called when the submit failed, before submitingEndedCallback.
    /// </summary>
    public Callback onCancelAction;

    /// <summary>
    /// Copy of the current map that receives this turn's actions; it replaces GameController's map
    /// only when the submit ends in Success.
    /// </summary>
    private Map _tempMap;

    public GameSubmitState()
    {
    }

    public override string GetName()
    {
        return this.ToString();
    }

    /// <summary>
    /// Only online games listen for server results. For others the status becomes Success
    /// synchronously in OnUpdate.
    /// </summary>
    public override void OnStart(FiniteStateAutomaton fsa)
    {
        base.OnStart(fsa);
        this.isTopRankPlayer = GameController.IsInOnlineMode();
        if (this.isTopRankPlayer)
        {
            EventMessenger.AddListener(GameEvent.GAME_SUBMITED_SUCCESSFULLY, new Callback(this.OnGameSubmitSuccessfully));
            EventMessenger.AddListener(GameEvent.GAME_SUBMITED_FAIL, new Callback(this.OnGameSubmitFail));
            EventMessenger.AddListener(GameEvent.GAME_SUBMITED_FAIL_CONNECTION, new Callback(this.OnGameSubmitFailConnection));
        }
        // The start callback runs before the status is reset and announced, so it still sees
        // whatever status the previous submit left.
        if (this.submitingCallback != null)
        {
            this.submitingCallback();
        }
        this.currentStatus = GameSubmitState.SubmitStatus.Submiting;
        EventBus.SendEvent<GameSubmitState.SubmitStatus>(GameEvents.SM_GameSubmitStateDidChange.ToString(), this.currentStatus);
    }

    public override void OnUpdate(FiniteStateAutomaton fsa)
    {
        base.OnUpdate(fsa);
        GameController gameController = (GameController)fsa.Owner;
        // The snapshots are taken before anything is sent, so a refused send still finds
        // cardRestoreReference filled for the heal on exit.
        this.cardRestoreReference = gameController.CurrentDeck.CloneCardList(true, false);
        this._tempMap = gameController.CurrentMap.Clone();
        if (this.isTopRankPlayer)
        {
            GameResponse currentGame = NetworkController.Instance.currentGame;
            Request request = NetworkController.Instance.CreateRequest();
            request.AddParameter("Hash", currentGame.gameHashID);
            if (gameController.IsGameOver() && !GameController.isHotSeat())
            {
                this._tempMap.grid = GridManager.Instance.Grid.SaveGridData();
            }
            // The map carries the turn's actions, which the opponent replays.
            this._tempMap.actions = gameController.CurrentTurn.GetActionsData();
            request.AddParameter("Map", MiniJSON.jsonEncode(this._tempMap));
            Deck deck = Deck.GetDeckCopy(gameController.CurrentDeck);
            Hand hand = new Hand();
            hand.deck = deck.GetData();
            // Turns carries the same action data that the encoded Map copy also holds.
            request.AddParameter("Turns", MiniJSON.jsonEncode(gameController.CurrentTurn.GetActionsData()));
            request.AddParameter("Status", "submitted");
            request.AddParameter("Deck", MiniJSON.jsonEncode(hand));
            request.AddParameter("Players", currentGame.playerProfiles);
            request.AddParameter("PlayerStat", MiniJSON.jsonEncode(StatsController.registeredEvents));
            request.AddParameter("PlayerSelectedParams", currentGame.playerSelectedParams);
            request.AddParameter("PlayerRank", currentGame.playerRank);
            // Lost sends -1, Won sends 1, and every other state, draws and unfinished games alike,
            // sends 0.
            switch (gameController.CurrentGameState)
            {
                case GameState.Lost:
                    {
                        request.AddParameter("GameWonLostDraw", -1);
                        break;
                    }
                case GameState.Won:
                    {
                        request.AddParameter("GameWonLostDraw", 1);
                        break;
                    }
                default:
                    {
                        request.AddParameter("GameWonLostDraw", 0);
                        break;
                    }
            }
            request.AddParameter("Achievements", MiniJSON.jsonEncode(AchievementsController.registeredEvents));
            if (GameController.onlineGameMode != 0)
            {
                request.AddParameter("TurnTimeUsed", gameController.TurnTimeUsed);
            }
            // A send refused outright fails at once: the status becomes Fail and the connection
            // popup shows, with no wait for a server event.
            if (!NetworkController.Instance.SendMove(request))
            {
                this.OnGameSubmitFail();
            }
            // The copied deck is destroyed only after its data has gone into the encoded Deck
            // parameter.
            deck.DestroyDeck();
        }
        else
        {
            // Hot-seat and other non-top-rank paths never wait on the network, so Run can
            // leave at once.
            this.currentStatus = GameSubmitState.SubmitStatus.Success;
            if (GameController.gameMode == GameMode.HotSeat)
            {
                if (gameController.IsGameOver() && !GameController.isHotSeat())
                {
                    this._tempMap.grid = GridManager.Instance.Grid.SaveGridData();
                }
                this._tempMap.actions = gameController.CurrentTurn.GetActionsData();
                if (gameController.CurrentTeam != Team.TEAM_1)
                {
                    if (gameController.CurrentTeam == Team.TEAM_2)
                    {
                        HotSeatController.Instance.currentHotSeatData.SaveDeck2 = new Hand();
                        HotSeatController.Instance.currentHotSeatData.SaveDeck2.deck = gameController.CurrentDeck.GetData();
                    }
                }
                else
                {
                    HotSeatController.Instance.currentHotSeatData.SaveDeck1 = new Hand();
                    HotSeatController.Instance.currentHotSeatData.SaveDeck1.deck = gameController.CurrentDeck.GetData();
                }
                // The stored turn counter is one ahead of the controller's, for the player who
                // moves next.
                HotSeatController.Instance.currentHotSeatData.numberCurrentTurn = GameController.Instance.numberCurrentTurn + 1;
                GameData currentHotSeatData = HotSeatController.Instance.currentHotSeatData;
                int team;
                if (gameController.CurrentTeam == Team.TEAM_1)
                {
                    team = 0;
                }
                else
                {
                    team = 1;
                }
                // The game is loaded with the next player to move: after TEAM_1's turn the second
                // player's, after any other team's the first player's.
                currentHotSeatData.isFirstPlayer = team != 0;
                HotSeatController.Instance.currentHotSeatData.CurrentMap = this._tempMap;
                // The whole hot-seat record, including the map and the saved decks, is written as
                // JSON under PPConst.GameData and flushed.
                PlayerPrefsExt.SetString(PPConst.GameData, MiniJSON.jsonEncode(HotSeatController.Instance.currentHotSeatData));
                PlayerPrefsExt.Save();
            }
        }
    }

    public override StateResult Run(FiniteStateAutomaton fsa)
    {
        if (this.currentStatus != GameSubmitState.SubmitStatus.Submiting)
        {
            return StateResult.TerminateResult;
        }
        return StateResult.KeepCurrentStateResult;
    }

    /// <summary>
    /// Listeners are removed with new delegates built from the same method and target; these
    /// compare equal to the ones added in OnStart.
    /// </summary>
    public override void RunExitCallback(FiniteStateAutomaton fsa)
    {
        base.RunExitCallback(fsa);
        if (this.isTopRankPlayer)
        {
            EventMessenger.RemoveListener(GameEvent.GAME_SUBMITED_SUCCESSFULLY, new Callback(this.OnGameSubmitSuccessfully));
            EventMessenger.RemoveListener(GameEvent.GAME_SUBMITED_FAIL, new Callback(this.OnGameSubmitFail));
            EventMessenger.RemoveListener(GameEvent.GAME_SUBMITED_FAIL_CONNECTION, new Callback(this.OnGameSubmitFailConnection));
        }
        // Only a failed submit heals the snapshot cards; on success they are just released below.
        if (this.currentStatus == GameSubmitState.SubmitStatus.Fail && this.cardRestoreReference != null)
        {
            using (List<Card>.Enumerator enumerator = this.cardRestoreReference.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    enumerator.Current.HealCard();
                }
            }
        }
        if (this.cardRestoreReference != null)
        {
            this.cardRestoreReference.Clear();
            this.cardRestoreReference = null;
        }
        // Success hands the updated map copy, with its actions and any saved grid, to
        // GameController as the current map.
        if (this.currentStatus == GameSubmitState.SubmitStatus.Success)
        {
            GameController.Instance.CurrentMap = this._tempMap;
            this._tempMap = null;
        }
        if (this.currentStatus == GameSubmitState.SubmitStatus.Fail && this.onCancelAction != null)
        {
            this.onCancelAction();
        }
        // The state-change event goes out with the final status before submitingEndedCallback
        // runs.
        EventBus.SendEvent<GameSubmitState.SubmitStatus>(GameEvents.SM_GameSubmitStateDidChange.ToString(), this.currentStatus);
        if (this.submitingEndedCallback != null)
        {
            this.submitingEndedCallback(this.currentStatus);
        }
    }

    private void OnGameSubmitSuccessfully()
    {
        this.currentStatus = GameSubmitState.SubmitStatus.Success;
        // Resets the game hash and clears the recorded stats, so the next PlayerStat parameter
        // starts from an empty list.
        NetworkController.Instance.currentGame.gameHashID = 0;
        if (StatsController.registeredEvents != null)
        {
            StatsController.registeredEvents.Clear();
        }
    }

    /// <summary>
    /// Handles both the server's fail event and a refused send; unlike OnGameSubmitFailConnection,
    /// it also shows the CONNECTION_PROBLEM popup.
    /// </summary>
    private void OnGameSubmitFail()
    {
        this.currentStatus = GameSubmitState.SubmitStatus.Fail;
        this.showConnectionLostMessage();
    }

    private void showConnectionLostMessage()
    {
        PopupStack.Instance.ShowMessage("CONNECTION_PROBLEM");
    }

    public override void Enter(FiniteStateAutomaton fsa)
    {
    }

    /// <summary>
    /// Marks the submit as failed without showing a popup.
    /// </summary>
    private void OnGameSubmitFailConnection()
    {
        this.currentStatus = GameSubmitState.SubmitStatus.Fail;
    }

    /// <summary>
    /// True while the submit waits for its answer (the server's, in an online game).
    /// </summary>
    public bool IsSubmitting
    {
        get { return this.currentStatus == GameSubmitState.SubmitStatus.Submiting; }
    }
}

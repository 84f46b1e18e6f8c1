// Stand-in for the game's server: the games (lobby/…, api/ moves, game/…, blitz/…): setting up, accepting, listing, opening and playing turn-based and real-time (blitz) games between two players.
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn;

public sealed partial class GameServer
{
    void AddGameMethods()
    {
        Add("lobby/index", Lobby);
        Add("lobby/setup", Setup);
        Add("lobby/challenge", OpenGame);
        Add("lobby/cancel", RejectGame);
        Add("blitz/cancel", CancelGame);
        Add("api", Move);
        Add("game/replay", OpenGame);
        Add("game/last", LastGame);
        Add("game/quit", QuitGame);
        Add("game/cleanupunseen", CleanupUnseen);
        Add("blitz/index", BlitzIndex);
        Add("blitz/ping", BlitzPing);
        Add("blitz/confirm", BlitzConfirm);
        Add("blitz/accept", OpenGame);
    }

    /// <summary>
    /// all, updated: the player's games (LobbyResponse), the whole list each time ("updated" 1),
    /// or 304 when none changed since the lastupdate the client sends back.
    /// </summary>
    Json Lobby(Call call)
    {
        if (call.Int("updated") > 0 && call.Int("updated") >= call.User.LobbyRevision)
        {
            return Answer(NotModified);
        }
        return GamesList(call.User);
    }

    Json GamesList(User me)
    {
        var games = store.Games.Where(g => g.Has(me.Id)).OrderByDescending(g => g.Updated).ThenByDescending(g => g.Id).ToList();
        Json answer = Answer(Ok);
        answer["games"] = games.Select(g => (object)Reference(g, me)).ToList();
        answer["updated"] = 1;
        answer["lastupdate"] = me.LobbyRevision;
        answer["countyourturn"] = games.Count(g => g.StateFor(me.Id) == 3);
        return answer;
    }

    /// <summary>
    /// NetworkController.CreateGame: challengeId (0 for a new game, else the game offered to this
    /// player, which it accepts), gameType, map, team, cards, deckHash, timeLimit, variant, and
    /// opponentId with rated for a chosen opponent. Without an opponent the player joins the oldest
    /// random game of the same kind that waits, or opens one. The challenger moves first.
    /// </summary>
    Json Setup(Call call)
    {
        User me = call.User;
        Game game;
        bool created = false;
        int challengeId = call.Int("challengeId");
        if (challengeId != 0)
        {
            game = store.FindGame(challengeId);
            if (game == null || (!game.Has(me.Id) && game.Status != GameStatus.Waiting))
            {
                return Error(NotFound, "no such game");
            }
            if (game.Status == GameStatus.Offered && game.OpponentId == me.Id)
            {
                Begin(game, call);
            }
            else if (game.Status == GameStatus.Waiting && game.ChallengerId != me.Id)
            {
                game.OpponentId = me.Id;
                Begin(game, call);
            }
        }
        else if (call.Has("opponentId"))
        {
            var opponent = store.FindUser(call.Int("opponentId"));
            if (opponent == null || opponent == me)
            {
                return Error(NotFound, "no such opponent");
            }
            game = NewGame(call, GameStatus.Offered);
            game.OpponentId = opponent.Id;
            game.Invited = true;
            game.Rated = call.Int("rated") == 1;
            game.Blitz = call.Int("blitz") == 1;
            store.AddGame(game);
            created = true;
            if (game.Blitz) PushBlitz(game, opponent.Id);
        }
        else
        {
            // A blitz game pairs the player with one who asked for blitz and still waits.
            bool blitz = call.Int("blitz") == 1;
            game = store.Games.Where(g => g.Status == GameStatus.Waiting && g.ChallengerId != me.Id && g.Blitz == blitz
                && (blitz || (g.GameType == call.Int("gameType") && g.Variant == call.Int("variant")))).OrderBy(g => g.Id).FirstOrDefault();
            if (game != null)
            {
                game.OpponentId = me.Id;
                Begin(game, call);
            }
            else
            {
                // A game against a random opponent is matched here and counts for the rating: the
                // client posts "rated" only with a chosen opponent (NetworkController.CreateGame).
                game = NewGame(call, GameStatus.Waiting);
                game.Rated = true;
                game.Blitz = blitz;
                store.AddGame(game);
                created = true;
            }
        }

        if (created) PushChallenge(game, game.OpponentId, "[join]", 2);
        int other = game.OtherOf(me.Id);
        Json answer = Answer(Ok);
        // LobbyResponse: the game's id comes as playerTurn (NetworkController.OnGameCreated).
        answer["playerTurn"] = game.Id;
        answer["opponentName"] = store.Name(other);
        answer["opponentId"] = other;
        // GUIController.ShowChallengeAcceptedFormOrDeclineForm: 1 waiting for the other player, 3 begun.
        answer["state"] = game.Status == GameStatus.Playing ? 3 : 1;
        answer["gameType"] = game.GameType;
        answer["isNew"] = created ? 1 : 0;
        answer["created"] = (int)game.Created;
        answer["team"] = game.ChallengerId == me.Id ? game.ChallengerTeam : game.OpponentTeam;
        answer["opponentTeam"] = game.ChallengerId == me.Id ? game.OpponentTeam : game.ChallengerTeam;
        answer["turnTime"] = game.TimeLimit;
        answer["blitz"] = game.Blitz;
        return answer;
    }

    Game NewGame(Call call, GameStatus status)
    {
        return new Game
        {
            ChallengerId = call.User.Id,
            ChallengerTeam = call.Int("team"),
            ChallengerDeck = call.Text("cards"),
            GameType = call.Int("gameType"),
            Map = call.Text("map"),
            Variant = call.Int("variant"),
            TimeLimit = call.Int("timeLimit"),
            Status = status
        };
    }

    /// <summary>
    /// The second player's team and cards join the game, and the challenger is to move and is told
    /// (a blitz game's, waiting, as the blitz index answers it, and its match opens).
    /// </summary>
    void Begin(Game game, Call call)
    {
        game.OpponentTeam = call.Int("team");
        game.OpponentDeck = call.Text("cards");
        game.Status = GameStatus.Playing;
        game.TurnUserId = game.ChallengerId;
        store.TouchGame(game);
        game.InitialServerData = game.ServerData;
        PushChallenge(game, game.ChallengerId, "[join]", 3);
        if (game.Blitz) PushBlitz(game, game.ChallengerId);
    }

    /// <summary>Tells the player of its blitz game on the push channel, as the blitz index answers it (WebSocketController's "ping").</summary>
    void PushBlitz(Game game, int userId)
    {
        channel.Push(userId, "ping " + System.Text.Json.JsonSerializer.Serialize<Dictionary<string, object>>(BlitzAnswer(game, store.FindUser(userId))));
    }

    Game PlayersGame(Call call)
    {
        var game = store.FindGame(call.Int("challengeId"));
        return game != null && game.Has(call.User.Id) ? game : null;
    }

    /// <summary>
    /// The player's blitz game, waiting, offered or paired (BlitzIndexResponse: the game's entry, its state
    /// as GUIController.ActiveBlitzCreated reads it: 1 waiting, 2 a friend's challenge to answer, 3 paired); 304 when it has none.
    /// </summary>
    Json BlitzIndex(Call call)
    {
        var game = BlitzGame(call.User);
        if (game == null)
        {
            return Answer(NotModified);
        }
        return BlitzAnswer(game, call.User);
    }

    /// <summary>The player's blitz game going (waiting, offered or played); null when it has none.</summary>
    Game BlitzGame(User me)
    {
        return store.Games.LastOrDefault(g => g.Blitz && g.Has(me.Id) && (g.Status == GameStatus.Waiting || g.Status == GameStatus.Offered || g.Status == GameStatus.Playing));
    }

    Json BlitzAnswer(Game game, User me)
    {
        Json answer = Answer(Ok);
        foreach (var pair in Reference(game, me))
        {
            answer[pair.Key] = pair.Value;
        }
        answer["state"] = game.Status == GameStatus.Playing ? 3 : game.Status == GameStatus.Offered && game.OpponentId == me.Id ? 2 : 1;
        return answer;
    }

    /// <summary>The player's blitz game of the challengeId while it waits or is played; null for any other.</summary>
    Game LiveBlitz(Call call)
    {
        var game = PlayersGame(call);
        return game != null && game.Blitz && (game.Status == GameStatus.Waiting || game.Status == GameStatus.Playing) ? game : null;
    }

    /// <summary>challengeId (NetworkController.CheckBlitzChallengePing): BlitzPingResponse, the seconds the game has been asked for (queueTimer).</summary>
    Json BlitzPing(Call call)
    {
        var game = LiveBlitz(call);
        if (game == null)
        {
            return Error(NotAcceptable, "no such blitz game");
        }
        Json answer = Answer(Ok);
        answer["queueTimer"] = (int)(Store.Now() - game.Created);
        return answer;
    }

    /// <summary>challengeId (NetworkController.ConfirmBlitzChallenge): the game as the blitz index answers it; 406 when it is gone.</summary>
    Json BlitzConfirm(Call call)
    {
        var game = LiveBlitz(call);
        return game == null ? Error(NotAcceptable, "no such blitz game") : BlitzAnswer(game, call.User);
    }

    /// <summary>challengeId, gameType: declines a game offered to the player, or withdraws one it opened; answers the games list.</summary>
    Json RejectGame(Call call)
    {
        Json refused = Withdraw(call);
        return refused ?? GamesList(call.User);
    }

    /// <summary>challengeId: the same as a plain answer (NetworkController.CancelGame).</summary>
    Json CancelGame(Call call)
    {
        Json refused = Withdraw(call);
        return refused ?? Answer(Ok);
    }

    /// <summary>Cancels a game that has not begun; null when done, else the refusal.</summary>
    Json Withdraw(Call call)
    {
        var game = PlayersGame(call);
        if (game == null)
        {
            return Error(NotFound, "no such game");
        }
        if (game.Status != GameStatus.Offered && game.Status != GameStatus.Waiting)
        {
            return Error(Conflict, "the game has begun");
        }
        game.Status = GameStatus.Canceled;
        if (game.OpponentId == call.User.Id) PushChallenge(game, game.ChallengerId, "[leave]", 7);
        if (game.OpponentId != 0) game.Unseen.Add(game.OtherOf(call.User.Id));
        store.TouchGame(game);
        return null;
    }

    /// <summary>t, challengeId (serverData when polling): the game as the player sees it; opening it marks it seen.</summary>
    Json OpenGame(Call call)
    {
        var game = PlayersGame(call);
        if (game == null)
        {
            return Error(NotFound, "no such game");
        }
        if (game.Unseen.Remove(call.User.Id))
        {
            call.User.LobbyRevision = store.Tick();
        }
        return GameAnswer(game, call.User);
    }

    Json LastGame(Call call)
    {
        var game = store.Games.Where(g => g.Has(call.User.Id)).OrderByDescending(g => g.Updated).ThenByDescending(g => g.Id).FirstOrDefault();
        return game == null ? Error(NotFound, "no game yet") : GameAnswer(game, call.User);
    }

    /// <summary>t, challengeId: leaving a game that has begun gives it to the opponent; one that has not is canceled.</summary>
    Json QuitGame(Call call)
    {
        var game = PlayersGame(call);
        if (game == null)
        {
            return Error(NotFound, "no such game");
        }
        if (game.Status == GameStatus.Playing)
        {
            game.LastMoverId = call.User.Id;
            EndGame(game, game.OtherOf(call.User.Id));
        }
        else if (game.Status == GameStatus.Offered || game.Status == GameStatus.Waiting)
        {
            Withdraw(call);
        }
        return GameAnswer(game, call.User);
    }

    /// <summary>Ends the game with its winner, and pushes both players' profiles.</summary>
    void EndGame(Game game, int winnerId)
    {
        store.Finish(game, winnerId);
        PushProfile(store.FindUser(game.ChallengerId));
        PushProfile(store.FindUser(game.OpponentId));
    }

    Json CleanupUnseen(Call call)
    {
        var game = PlayersGame(call);
        if (game != null && game.Unseen.Remove(call.User.Id))
        {
            call.User.LobbyRevision = store.Tick();
        }
        return Answer(Ok);
    }

    /// <summary>
    /// A turn (NetworkController.SendMove, GameSubmitState): t, challengeId, deck, moves,
    /// initialServerData, code, GameWonLostDraw (1 won, -1 lost, 0 the game goes on),
    /// Achievements, TurnTimeUsed, Map (the map with the turn's actions, which the opponent replays).
    /// The moves, the map and the mover's deck are kept, its achievement events
    /// counted, and the turn passes; a won or lost game ends and counts. A real-time move goes to
    /// RealTimeMove.
    /// </summary>
    Json Move(Call call)
    {
        if (call.Has("LAST_ACTION"))
        {
            return RealTimeMove(call);
        }
        var game = PlayersGame(call);
        if (game == null)
        {
            return Error(NotFound, "no such game");
        }
        if (game.Status != GameStatus.Playing)
        {
            // The client reopens the game to load its state (NetworkController.OnMove).
            return Error(NotAcceptable, "the game is not running");
        }
        int me = call.User.Id;
        if (game.TurnUserId != me)
        {
            return Error(Forbidden, "not this player's turn");
        }
        game.Move++;
        game.LastMoverId = me;
        if (game.Blitz) game.TimeUsed[me] = game.TimeUsed.GetValueOrDefault(me) + call.Int("TurnTimeUsed");
        game.MoveData = call.Text("moves");
        game.Map = call.Text("Map");
        CountAchievements(call.User, call.Text("Achievements"));
        if (call.Has("deck"))
        {
            if (game.ChallengerId == me) game.ChallengerDeck = call.Text("deck");
            else game.OpponentDeck = call.Text("deck");
        }
        switch (call.Int("GameWonLostDraw"))
        {
            case 1:
                EndGame(game, me);
                break;
            case -1:
                EndGame(game, game.OtherOf(me));
                break;
            default:
                game.TurnUserId = game.OtherOf(me);
                store.TouchGame(game);
                break;
        }
        Json answer = GameAnswer(game, call.User);
        // A turn taken is answered 206 and the game's new state, which the client adopts and its
        // submit hears as a success (NetworkController.OnMove, GameSubmitState); a won or lost game
        // tells its end by the answer's winner (GameController.OnTurnSubmitted).
        answer["code"] = PartialContent;
        return answer;
    }

    /// <summary>
    /// A real-time move in a blitz game (GameController.SendBlitzMove: ELIGIBLE_MOVE, ACTIONS_COUNT,
    /// LAST_ACTION, GAME_ID) on the player's turn in the blitz game GAME_ID names: the action is kept
    /// with the turn's others (the game's moveDataList), answered and pushed to the opponent as
    /// MoveBlitzResponce reads it ("[blitz_start]": newEnergy the action's number in the turn,
    /// actionData the action), which replays it as it comes.
    /// </summary>
    Json RealTimeMove(Call call)
    {
        int me = call.User.Id;
        var game = store.FindGame(call.Int("GAME_ID"));
        if (game == null || !game.Blitz || game.Status != GameStatus.Playing || !game.Has(me))
        {
            return Error(NotFound, "no such blitz game is played");
        }
        if (game.TurnUserId != me)
        {
            return Error(Forbidden, "not this player's turn");
        }
        System.Text.Json.JsonElement action;
        try
        {
            action = System.Text.Json.JsonDocument.Parse(call.Text("LAST_ACTION")).RootElement.Clone();
        }
        catch (System.Text.Json.JsonException)
        {
            return Error(NotAcceptable, "the action is not JSON");
        }
        if (game.RealTimeTurn != game.Move)
        {
            game.RealTimeMoves.Clear();
            game.RealTimeTurn = game.Move;
        }
        game.RealTimeMoves.Add(action);
        Json answer = Answer(Ok);
        answer["newEnergy"] = game.RealTimeMoves.Count;
        answer["actionData"] = action;
        channel.Push(game.OtherOf(me), "[blitz_start] " + System.Text.Json.JsonSerializer.Serialize<Dictionary<string, object>>(answer));
        return answer;
    }

    /// <summary>A game entry of the lobby list, under the keys GameReference.FromJson reads.</summary>
    Json Reference(Game game, User me)
    {
        int other = game.OtherOf(me.Id);
        var opponent = store.FindUser(other);
        int state = game.LobbyStateFor(me.Id);
        var entry = new Json();
        entry["IdGame"] = game.Id;
        entry["GameProfileUID"] = me.Id;
        entry["OpponentUserUID"] = other;
        entry["ts_created"] = (int)game.Created;
        entry["ts_server"] = (int)game.Updated;
        entry["Name"] = store.Name(other);
        entry["Result"] = game.ResultFor(me.Id);
        entry["BattlesWithThisOpponent"] = other == 0 ? 0 : store.Games.Count(g => g.Status == GameStatus.Finished && g.Has(me.Id) && g.Has(other));
        entry["IsRanked"] = game.Rated ? 1 : 0;
        entry["IsChallenge"] = game.Invited ? 1 : 0;
        entry["blitz"] = game.Blitz;
        entry["matchState"] = game.Blitz && game.Status == GameStatus.Playing ? 1 : 0;
        // The blitz screen's tab (BlitzForm.FrameSnapshotBlitz): playerNew 1 the player's challenge
        // waits, 2 one to answer; the session starts once both players are known.
        entry["playerNew"] = game.Status != GameStatus.Offered ? 0 : game.ChallengerId == me.Id ? 1 : 2;
        entry["playerUpdate"] = new Json { { "playerData", new Json { { "SessionState", game.OpponentId != 0 ? 1 : 0 } } } };
        entry["canUndo"] = false;
        entry["currentPlayerId"] = game.TurnUserId;
        if (opponent != null)
        {
            // The opponent as GameReference.OpponentName reads it (GameDetails.Profile).
            var profile = new Json { { "_Name", opponent.Nickname }, { "CurrentElo", opponent.Elo } };
            entry["GameDetails"] = new Json { { Tokens.DetailsPreferences, Entry(opponent, me) }, { "OpponentProfile", profile } };
        }
        entry["state"] = state;
        entry["type"] = game.GameType;
        entry["unseen"] = game.Unseen.Contains(me.Id) ? 1 : 0;
        entry["isNew"] = game.Status == GameStatus.Offered && game.OpponentId == me.Id ? 1 : 0;
        entry["team"] = game.ChallengerId == me.Id ? game.ChallengerTeam : game.OpponentTeam;
        entry["opponentTeam"] = game.ChallengerId == me.Id ? game.OpponentTeam : game.ChallengerTeam;
        entry["turnTime"] = game.TimeLimit;
        entry["turnNumber"] = game.Move;
        // The teams the loading screen shows (SceneLoader.PrepareOnlineGame): the player's own
        // (the requester's) and the opponent's.
        entry["requesterMissionParam"] = entry["team"];
        entry["opponentMissionParam"] = entry["opponentTeam"];
        return entry;
    }

    /// <summary>
    /// A friend's turn-based challenge told on the push channel as WebSocketController's "[join]" and
    /// "[leave]" hand it to GUIController.ShowChallengeAcceptedFormOrDeclineForm: the game's entry
    /// with the state that reads (2 offered to the player, 3 accepted, 7 declined).
    /// </summary>
    void PushChallenge(Game game, int to, string push, int state)
    {
        if (!game.Invited || game.Blitz) return;
        Json entry = Reference(game, store.FindUser(to));
        entry["state"] = state;
        channel.Push(to, push + " " + System.Text.Json.JsonSerializer.Serialize<Dictionary<string, object>>(entry));
    }

    const int BlitzClockTurns = 10;

    static string Hand(string deck) { return deck.StartsWith("{") ? "{\"deck\":" + deck + "}" : "{}"; }

    List<object> ExtraCards(User player)
    {
        var cards = player == null ? new List<object>() : CardEntries(player);
        foreach (Json card in cards) card["in_use"] = card["available"];
        return cards;
    }

    /// <summary>
    /// A game as GameResponse reads it. The game's own code (posted as "code" with a move) is not
    /// sent back: "code" is the answer's result code.
    /// </summary>
    Json GameAnswer(Game game, User me)
    {
        bool first = game.ChallengerId == me.Id;
        Json answer = Answer(Ok);
        answer["teamId"] = first ? game.ChallengerTeam : game.OpponentTeam;
        answer["opponentTeamId"] = first ? game.OpponentTeam : game.ChallengerTeam;
        answer["isFirstPlayer"] = first;
        answer["isInitiator"] = first;
        answer["eligibleMoveForCurrentUser"] = game.TurnUserId == me.Id ? 1 : 0;
        answer["winner"] = game.ResultFor(me.Id);
        // The real-time moves of the blitz turn last moved in (GameController.OnGameResponse).
        answer["movesCount"] = game.RealTimeMoves.Count;
        answer["moveDataList"] = game.RealTimeMoves.Cast<object>().ToList();
        answer["maximumTimePerTurn"] = game.TimeLimit;
        if (game.Blitz)
        {
            // A blitz player's clock (GameController.GameTimeLeft): ten turns' time, less the time
            // its turns used; the hourglass runs over a turn's time.
            answer["totalTimeLimit"] = System.Math.Max(0, BlitzClockTurns * game.TimeLimit - game.TimeUsed.GetValueOrDefault(me.Id));
            answer["turnTimeout"] = game.TimeLimit;
        }
        answer["gameState"] = game.StateFor(me.Id);
        answer["move"] = game.Move;
        answer["serverData"] = game.ServerData;
        answer["initialServerData"] = game.InitialServerData;
        answer["moveData"] = game.MoveData;
        answer["deck"] = first ? game.ChallengerDeck : game.OpponentDeck;
        // The map the challenger set the game up on (NetworkController.CreateGame's "map"), or the
        // last turn's with its actions (GameController replays them), and each player's hand: the
        // deck its last move posted (none before its first move).
        answer["currentRoundDataMap"] = game.Map;
        answer["hand"] = Hand(first ? game.ChallengerDeck : game.OpponentDeck);
        answer["opponentHand"] = Hand(first ? game.OpponentDeck : game.ChallengerDeck);
        // The extra cards each player owns, every one of them taken into the game (CardProfile's in_use).
        answer["extraCards"] = ExtraCards(me);
        answer["opponentExtraCards"] = ExtraCards(store.FindUser(game.OtherOf(me.Id)));
        // The game's id, as a set-up answer carries it (NetworkController.OnEnterInCurrentGame
        // drops a poll's answer for another game than the one loaded).
        answer["playerTurn"] = game.Id;
        answer["winCode"] = game.ResultFor(me.Id).ToString();
        if (game.Status == GameStatus.Finished)
        {
            // The player's reward for the game (GameResponse.rewards, and as text under "x" the one
            // the victory screen reads): its Elo change and its points (two a win, one a loss).
            int won = game.ResultFor(me.Id), elo = won * game.EloChange, points = won > 0 ? 2 : 1;
            var reward = new Json { { "elo", new Json { { "before", me.Elo - elo }, { "by", elo }, { "after", me.Elo } } },
                { "experience", new Json { { "before", Points(me) - points }, { "by", points }, { "after", Points(me) } } } };
            answer["rewards"] = new List<object> { reward };
            answer["x"] = System.Text.Json.JsonSerializer.Serialize<Dictionary<string, object>>(reward);
            answer["goalsDiff"] = won;
        }
        return answer;
    }
}

// Stand-in for the game's server: what it keeps in memory for one run (accounts, sessions, games, friends, chat, shop catalogue).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn;

internal sealed class User
{
    public int Id;
    public string Email;
    public string PasswordHash;
    /// <summary>The account's token: sent back by login, taken by relogin and by the push channel's sign-in.</summary>
    public string Token;
    public string Nickname = string.Empty;
    public int Coins;
    /// <summary>The coins before mission/complete gave coins the client hasn't taken (-1 none): the client marks its profile dirty with the claim, ignores the server's count and posts this one.</summary>
    public int CoinsBeforeMission = -1;
    /// <summary>Crystals, the premium currency ("gems" in the profile, "gold" in the shop).</summary>
    public int Gems;
    public int Tickets;
    /// <summary>The client's preferences JSON as user/update posts it ("technology" in the profile).</summary>
    public string Preferences = string.Empty;
    public int Elo = Store.StartingElo;
    public int Wins;
    public int Losses;
    /// <summary>Store ticks of the last change to the profile, the games list and the friends list.</summary>
    public int Revision;
    public int LobbyRevision;
    public int FriendsRevision;
    public readonly Dictionary<string, string> Missions = new Dictionary<string, string>();
    /// <summary>The achievement events the client posted, by name, counted.</summary>
    public readonly Dictionary<string, int> Achievements = new Dictionary<string, int>();
    /// <summary>The UTC day (days since 1970) of the player's last free spin of the wheel; 0 never.</summary>
    public long WheelSpinDay;
    /// <summary>Units owned per product sku.</summary>
    public readonly Dictionary<string, int> Owned = new Dictionary<string, int>();

    public bool IsComplete { get { return !string.IsNullOrEmpty(Nickname); } }
}

internal enum GameStatus
{
    /// <summary>A random game waiting for someone to join.</summary>
    Waiting,
    /// <summary>A game offered to a chosen opponent, not yet accepted.</summary>
    Offered,
    Playing,
    Finished,
    Canceled
}

internal sealed class Game
{
    public int Id;
    public int ChallengerId;
    public int OpponentId;
    public int ChallengerTeam;
    public int OpponentTeam;
    public string ChallengerDeck = string.Empty;
    public string OpponentDeck = string.Empty;
    public int GameType;
    public string Map = string.Empty;
    public int Variant;
    public int TimeLimit;
    public bool Rated;
    /// <summary>A real-time (blitz) game: two players who asked at the same time.</summary>
    public bool Blitz;
    /// <summary>A blitz game's clock: the seconds each player's turns used (TurnTimeUsed), by player.</summary>
    public readonly Dictionary<int, int> TimeUsed = new Dictionary<int, int>();
    /// <summary>A blitz game's real-time moves (the actions as posted) of the turn RealTimeTurn, the last one moved in.</summary>
    public readonly List<System.Text.Json.JsonElement> RealTimeMoves = new List<System.Text.Json.JsonElement>();
    public int RealTimeTurn;
    /// <summary>True when the challenger chose the opponent; false for a random game.</summary>
    public bool Invited;
    public GameStatus Status;
    public long Created;
    public long Updated;
    public int TurnUserId;
    public int Move;
    /// <summary>The moves as the last mover posted them.</summary>
    public string MoveData = string.Empty;
    /// <summary>The server's mark of the game's state: it changes with every change of the game.</summary>
    public string ServerData = string.Empty;
    /// <summary>The mark the game began with.</summary>
    public string InitialServerData = string.Empty;
    public int WinnerId;
    /// <summary>The Elo points its end moved from the loser to the winner (0 unrated).</summary>
    public int EloChange;
    /// <summary>The player who made the last move (or gave the game up).</summary>
    public int LastMoverId;
    /// <summary>Players who have not looked at the game since it ended.</summary>
    public readonly HashSet<int> Unseen = new HashSet<int>();

    public bool Has(int userId) { return userId != 0 && (ChallengerId == userId || OpponentId == userId); }

    public int OtherOf(int userId) { return ChallengerId == userId ? OpponentId : ChallengerId; }

    /// <summary>
    /// The game's state as one player's lobby shows it (NetworkController.OnGamesList): 0 offered
    /// to this player, 1 offered by this player, 4 waiting for a random opponent, 3 this player's
    /// turn, 2 the opponent's turn, 5 won, 6 lost, 8 canceled.
    /// </summary>
    public int StateFor(int userId)
    {
        switch (Status)
        {
            case GameStatus.Offered: return ChallengerId == userId ? 1 : 0;
            case GameStatus.Waiting: return 4;
            case GameStatus.Playing: return TurnUserId == userId ? 3 : 2;
            case GameStatus.Finished: return WinnerId == userId ? 5 : 6;
            default: return 8;
        }
    }

    /// <summary>
    /// The game's state as a lobby row reads it (LobbyGame.UpdateUpdatedLabel): 0 a random game
    /// waiting for an opponent, 1 this player's turn (to accept an offer or to move), 5 the
    /// opponent's, 2 canceled, 7 ended with this player's move, 8 with the opponent's.
    /// </summary>
    public int LobbyStateFor(int userId)
    {
        switch (Status)
        {
            case GameStatus.Waiting: return 0;
            case GameStatus.Offered: return OpponentId == userId ? 1 : 5;
            case GameStatus.Playing: return TurnUserId == userId ? 1 : 5;
            case GameStatus.Finished: return LastMoverId == userId ? 7 : 8;
            default: return 2;
        }
    }

    /// <summary>1 won, -1 lost, 0 while the game goes on or when it was canceled.</summary>
    public int ResultFor(int userId)
    {
        if (Status != GameStatus.Finished) return 0;
        return WinnerId == userId ? 1 : -1;
    }
}

internal sealed class FriendLink
{
    public int From;
    public int To;
    public bool Accepted;
}

internal sealed class ChatMessage
{
    public int Id;
    /// <summary>The game the message belongs to; 0 is the room every player shares.</summary>
    public int Room;
    public int AuthorId;
    public string Text;
    public long Created;
}

internal sealed class Product
{
    public int Id;
    public string Sku;
    public string Category;
    public int CoinCost;
    public int CrystalCost;
    public double CashPrice;
    public int OwnLimit;
    public bool Consumable;
    /// <summary>Free to every player (the bundled catalogue's IsFree): taken at no cost.</summary>
    public bool Free;
    /// <summary>Units a new player owns: those the bundled catalogue holds.</summary>
    public int Starting;
    /// <summary>The name and description keys and the picture the shop shows (a booster pack's).</summary>
    public string Name, Description, Asset;
}

internal sealed class Store
{
    public const int StartingElo = 1000;
    const int EloFactor = 32;

    public readonly List<User> Users = new List<User>();
    /// <summary>Signed-in installations: client id to user id.</summary>
    public readonly Dictionary<string, int> Sessions = new Dictionary<string, int>();
    public readonly List<Game> Games = new List<Game>();
    public readonly List<FriendLink> Links = new List<FriendLink>();
    public readonly List<ChatMessage> Messages = new List<ChatMessage>();
    /// <summary>The last message each user has read in each room, keyed "room:user".</summary>
    public readonly Dictionary<string, int> ReadMarks = new Dictionary<string, int>();
    public readonly List<Product> Products = new List<Product>();

    int tick;
    int lastUserId, lastGameId, lastMessageId;

    /// <summary>The store's clock: it moves on with every change and stamps what changed.</summary>
    public int Tick() { return ++tick; }

    public static long Now() { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }

    public User AddUser(string email, string passwordHash, string token)
    {
        var user = new User { Id = ++lastUserId, Email = email, PasswordHash = passwordHash, Token = token };
        user.Revision = Tick();
        foreach (var product in Products.Where(p => p.Starting > 0)) user.Owned[product.Sku] = product.Starting;
        Users.Add(user);
        return user;
    }

    public User FindUser(int id) { return Users.FirstOrDefault(u => u.Id == id); }

    public User FindByEmail(string email)
    {
        return Users.FirstOrDefault(u => string.Equals(u.Email, email, StringComparison.OrdinalIgnoreCase));
    }

    public User FindByName(string name)
    {
        return Users.FirstOrDefault(u => u.IsComplete && string.Equals(u.Nickname, name, StringComparison.OrdinalIgnoreCase));
    }

    public string Name(int userId)
    {
        var user = FindUser(userId);
        return user == null ? string.Empty : user.Nickname;
    }

    public void TouchProfile(User user) { if (user != null) user.Revision = Tick(); }

    public Game AddGame(Game game)
    {
        game.Id = ++lastGameId;
        game.Created = game.Updated = Now();
        Games.Add(game);
        TouchGame(game);
        return game;
    }

    public Game FindGame(int id) { return Games.FirstOrDefault(g => g.Id == id); }

    /// <summary>Stamps a changed game and both players' lobbies.</summary>
    public void TouchGame(Game game)
    {
        game.Updated = Now();
        int stamp = Tick();
        game.ServerData = game.Id + "." + stamp;
        foreach (int id in new[] { game.ChallengerId, game.OpponentId })
        {
            var user = FindUser(id);
            if (user != null) user.LobbyRevision = stamp;
        }
    }

    /// <summary>
    /// Ends a game with a winner: wins and losses count, and a rated game moves both players' Elo
    /// ratings by the standard formula.
    /// </summary>
    public void Finish(Game game, int winnerId)
    {
        game.Status = GameStatus.Finished;
        game.WinnerId = winnerId;
        game.TurnUserId = 0;
        var winner = FindUser(winnerId);
        var loser = FindUser(game.OtherOf(winnerId));
        if (winner != null) winner.Wins++;
        if (loser != null) loser.Losses++;
        if (game.Rated && winner != null && loser != null)
        {
            double expected = 1.0 / (1.0 + Math.Pow(10.0, (loser.Elo - winner.Elo) / 400.0));
            int change = (int)Math.Round(EloFactor * (1.0 - expected));
            game.EloChange = change;
            winner.Elo += change;
            loser.Elo -= change;
        }
        game.Unseen.Add(game.ChallengerId);
        game.Unseen.Add(game.OpponentId);
        TouchGame(game);
        TouchProfile(winner);
        TouchProfile(loser);
    }

    public FriendLink FindLink(int a, int b)
    {
        return Links.FirstOrDefault(l => (l.From == a && l.To == b) || (l.From == b && l.To == a));
    }

    public void TouchFriends(params int[] userIds)
    {
        int stamp = Tick();
        foreach (int id in userIds)
        {
            var user = FindUser(id);
            if (user != null)
            {
                user.FriendsRevision = stamp;
                user.Revision = stamp;
            }
        }
    }

    public IEnumerable<int> FriendIds(int userId)
    {
        return Links.Where(l => l.Accepted && (l.From == userId || l.To == userId)).Select(l => l.From == userId ? l.To : l.From);
    }

    public ChatMessage AddMessage(int room, int authorId, string text)
    {
        var message = new ChatMessage { Id = ++lastMessageId, Room = room, AuthorId = authorId, Text = text, Created = Now() };
        Messages.Add(message);
        MarkRead(room, authorId, message.Id);
        return message;
    }

    /// <summary>Room 0 holds every player; a game's room holds its two players.</summary>
    public IEnumerable<int> RoomMembers(int room)
    {
        if (room == 0) return Users.Select(u => u.Id);
        var game = FindGame(room);
        return game == null ? Enumerable.Empty<int>() : new[] { game.ChallengerId, game.OpponentId }.Where(id => id != 0);
    }

    public bool InRoom(int room, int userId)
    {
        return room == 0 || (FindGame(room) != null && FindGame(room).Has(userId));
    }

    /// <summary>True when the mark moved on.</summary>
    public bool MarkRead(int room, int userId, int messageId)
    {
        string key = room + ":" + userId;
        int mark;
        if (ReadMarks.TryGetValue(key, out mark) && mark >= messageId) return false;
        ReadMarks[key] = messageId;
        return true;
    }

    public int Unread(int room, int userId)
    {
        int mark;
        ReadMarks.TryGetValue(room + ":" + userId, out mark);
        return Messages.Count(m => m.Room == room && m.Id > mark && m.AuthorId != userId);
    }

    public IEnumerable<int> RoomsOf(int userId)
    {
        return new[] { 0 }.Concat(Games.Where(g => g.Has(userId)).Select(g => g.Id));
    }

    public Product FindProduct(string sku) { return Products.FirstOrDefault(p => p.Sku == sku); }
}

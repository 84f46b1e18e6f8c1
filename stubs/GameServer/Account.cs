// Stand-in for the game's server: the account methods (user/…): connect, sign-up, login by e-mail and password or by id and token, name, profile, logout.
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn;

public sealed partial class GameServer
{
    void AddAccountMethods()
    {
        AddOpen("user/connect", Connect);
        AddOpen("user/signup", SignUp);
        AddOpen("user/login", Login);
        AddOpen("user/relogin", Relogin);
        AddOpen("user/logout", Logout);
        Add("user/name", SetName);
        Add("user/preferences", Preferences);
        Add("user/update", UpdateProfile);
        Add("user/info", UserInfo);
        Add("user/pending", Pending);
        Add("notification", Preferences);
        // Sign-in through Facebook, Kongregate, Steam or another platform needs that platform to
        // vouch for the user, which nothing here can.
        foreach (string method in new[] { "user/facebook", "user/facebooksso", "user/merge", "user/kongregate", "user/steam", "user/platform" })
        {
            AddOpen(method, call => Error(Forbidden, "sign-in through another platform is not offered"));
        }
    }

    /// <summary>
    /// The connection check: it answers 200 whether or not the installation is signed in, and the
    /// client then logs in again with its stored id and token. A 401 here would hold the request
    /// for the client's re-login wait (Request.SendLater) before any login starts.
    /// </summary>
    Json Connect(Call call)
    {
        return Answer(Ok);
    }

    /// <summary>e-mail and password (sent as a GET by NetworkController.ConfirmLogin).</summary>
    Json SignUp(Call call)
    {
        string email = call.Text("email").Trim();
        string password = call.Text("password");
        if (email.Length == 0 || password.Length == 0)
        {
            // With no message the client shows its required-fields text for a 403.
            return Answer(Forbidden);
        }
        if (store.FindByEmail(email) != null)
        {
            return Error(Conflict, "the e-mail is taken");
        }
        return SignIn(call, store.AddUser(email, Hash(password), NewToken()));
    }

    Json Login(Call call)
    {
        var user = store.FindByEmail(call.Text("email").Trim());
        if (user == null || user.PasswordHash != Hash(call.Text("password")))
        {
            return Error(Forbidden, "wrong e-mail or password");
        }
        return SignIn(call, user);
    }

    Json Relogin(Call call)
    {
        var user = store.FindUser(call.Int("userId"));
        if (user == null || user.Token != call.Text("token"))
        {
            return Error(Forbidden, "wrong user id or token");
        }
        return SignIn(call, user);
    }

    /// <summary>Binds the installation to the user and answers the profile with the token (AuthResponse).</summary>
    Json SignIn(Call call, User user)
    {
        if (call.ClientId != null)
        {
            store.Sessions[call.ClientId] = user.Id;
        }
        Json answer = Profile(user, user);
        answer["token"] = user.Token;
        return answer;
    }

    Json Logout(Call call)
    {
        if (call.ClientId != null)
        {
            store.Sessions.Remove(call.ClientId);
        }
        return Answer(Ok);
    }

    /// <summary>userName: when another player has it, 300 with a free name made of it and a number under "suggest" (NetworkController.OnSetName).</summary>
    Json SetName(Call call)
    {
        string name = call.Text("userName").Trim();
        if (name.Length == 0)
        {
            return Answer(Forbidden);
        }
        var holder = store.FindByName(name);
        if (holder != null && holder != call.User)
        {
            Json taken = Answer(NameTaken);
            int n = 2;
            while (store.FindByName(name + n) != null) n++;
            taken["suggest"] = name + n;
            return taken;
        }
        call.User.Nickname = name;
        store.TouchProfile(call.User);
        return Profile(call.User, call.User);
    }

    /// <summary>updated: the lastupdate of the client's copy; 304 when nothing changed since.</summary>
    Json Preferences(Call call)
    {
        if (call.Has("updated") && call.Int("updated") >= call.User.Revision)
        {
            return Answer(NotModified);
        }
        return Profile(call.User, call.User);
    }

    /// <summary>
    /// Pushes the player's profile, as a preferences answer, on the push channel ("[preferences]",
    /// WebSocketController; the client stops polling it while the channel is up) when the server
    /// changed it: a game's end, the wheel, a quest reward, a purchase.
    /// </summary>
    void PushProfile(User user)
    {
        channel.Push(user.Id, "[preferences] " + System.Text.Json.JsonSerializer.Serialize<Dictionary<string, object>>(Profile(user, user)));
    }

    /// <summary>
    /// The client's own profile: currencies it earned by the game's rules and its preferences, kept
    /// as posted.
    /// </summary>
    Json UpdateProfile(Call call)
    {
        var user = call.User;
        // A count from before the missions' coins comes from a client that hasn't taken them: they stay.
        if (call.Has("coins") && call.Int("coins") != user.CoinsBeforeMission) { user.Coins = call.Int("coins"); user.CoinsBeforeMission = -1; }
        if (call.Has("gems")) user.Gems = call.Int("gems");
        if (call.Has("tickets")) user.Tickets = call.Int("tickets");
        if (call.Has("preferences")) user.Preferences = call.Text("preferences");
        store.TouchProfile(user);
        return Profile(user, user);
    }

    /// <summary>uid: another player's profile, as this player sees it.</summary>
    Json UserInfo(Call call)
    {
        var user = store.FindUser(call.Int("uid"));
        if (user == null)
        {
            return Error(NotFound, "no such user");
        }
        return Profile(user, call.User);
    }

    /// <summary>UserPendingResponse: games on the player's turn, friend requests waiting for them and its blitz game going.</summary>
    Json Pending(Call call)
    {
        int me = call.User.Id;
        Json answer = Answer(Ok);
        answer["countyourturn"] = store.Games.Count(g => g.Has(me) && g.StateFor(me) == 3);
        answer["countyourfriendrequests"] = store.Links.Count(l => !l.Accepted && l.To == me);
        answer["news"] = 0;
        answer["notifycations"] = new List<object>();
        // The blitz game going, which the menu reminds the player of.
        var blitz = BlitzGame(call.User);
        if (blitz != null) answer["currentChallenge"] = Reference(blitz, call.User);
        return answer;
    }

    /// <summary>A profile answer (PreferencesResponse, AuthResponse): code 200 and the user's entry.</summary>
    Json Profile(User user, User viewer)
    {
        Json answer = Answer(Ok);
        foreach (var pair in Entry(user, viewer))
        {
            answer[pair.Key] = pair.Value;
        }
        return answer;
    }

    /// <summary>
    /// A user as PreferencesResponse reads it. The player's own entry carries its currencies,
    /// preferences and counters; another player's carries where they stand to the viewer.
    /// </summary>
    Json Entry(User user, User viewer)
    {
        var entry = new Json();
        entry["id"] = user.Id;
        entry["nickname"] = user.Nickname;
        entry["elo"] = user.Elo;
        // The skill rating the player's own profile shows (NetworkController.SaveUserPreferences): the Elo rating.
        entry["rating"] = user.Elo;
        entry["wins"] = user.Wins;
        entry["losses"] = user.Losses;
        entry["gamesplayed"] = user.Wins + user.Losses;
        entry["rank"] = Place(user);
        if (viewer == null || viewer.Id == user.Id)
        {
            entry["coins"] = user.Coins;
            entry["gems"] = user.Gems;
            AddProgress(entry, user);
            entry["tickets"] = user.Tickets;
            if (user.Preferences.Length > 0) entry["technology"] = user.Preferences;
            entry["firstmatchwon"] = user.Wins > 0 ? 1 : 0;
            entry["firstfriendadded"] = store.FriendIds(user.Id).Any() ? 1 : 0;
            entry["lastupdate"] = user.Revision;
            entry["messageCount"] = store.RoomsOf(user.Id).Sum(room => store.Unread(room, user.Id));
        }
        else
        {
            // friendStatus 1 friends, 2 a request to the viewer, 3 a request from the viewer; state
            // 2 marks a request waiting for the viewer's answer; friendRequestState 0 friends, 1 the
            // viewer's request pending, 3 a request to the viewer, -1 none (PreferencesResponse).
            var link = store.FindLink(viewer.Id, user.Id);
            if (link != null && link.Accepted)
            {
                entry["friendStatus"] = 1;
                entry["friendRequestState"] = 0;
                // A friend can be asked for blitz while it has no blitz game going.
                entry["blitz"] = BlitzGame(user) == null ? 1 : 0;
            }
            else if (link != null && link.From == viewer.Id)
            {
                entry["friendStatus"] = 3;
                entry["friendRequestState"] = 1;
            }
            else if (link != null)
            {
                entry["friendStatus"] = 2;
                entry["state"] = 2;
                entry["friendRequestState"] = 3;
            }
            else
            {
                entry["friendStatus"] = 0;
                entry["friendRequestState"] = -1;
            }
        }
        return entry;
    }
}

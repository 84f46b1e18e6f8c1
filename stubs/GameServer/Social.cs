// Stand-in for the game's server: friends (friend/…, lobby/search, lobby/addfriend, lobby/removefriend, lobby/invite) and chat (message/…).
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServerStandIn;

public sealed partial class GameServer
{
    void AddSocialMethods()
    {
        Add("friend", FriendsAndRequests);
        Add("friend/search", SearchPlayers);
        Add("friend/add", AddFriend);
        Add("friend/accept", AcceptFriend);
        Add("friend/decline", DeclineFriend);
        Add("friend/remove", RemoveFriend);
        Add("lobby/search", FriendsOrSearch);
        Add("lobby/addfriend", AddFriend);
        Add("lobby/removefriend", call => RemoveFriend(call, false));
        Add("lobby/invite", InviteByName);
        Add("message/send", SendMessage);
        Add("message/index", ReadMessages);
        Add("message/ping", PingMessages);
    }

    /// <summary>
    /// updated, t (another player's id, optional): the friends list (PreferencesResponse.friends)
    /// with the requests sent and received; 304 when it has not changed since the lastupdate sent
    /// back. With t, that player's friends as this player sees them.
    /// </summary>
    Json FriendsAndRequests(Call call)
    {
        User me = call.User;
        if (call.Has("t") && call.Int("t") != me.Id)
        {
            var other = store.FindUser(call.Int("t"));
            if (other == null)
            {
                return Error(NotFound, "no such user");
            }
            return FriendsAnswer(store.FriendIds(other.Id), me);
        }
        if (call.Has("updated") && call.Int("updated") >= me.FriendsRevision && me.FriendsRevision > 0)
        {
            return Answer(NotModified);
        }
        return FriendsAnswer(me, true);
    }

    /// <summary>
    /// userName: the player of that name; without it, the accepted friends (the lobby's
    /// list, NetworkController.GetFriends and SearchFriends).
    /// </summary>
    Json FriendsOrSearch(Call call)
    {
        if (call.Has("userName"))
        {
            return SearchPlayers(call);
        }
        if (call.Has("updated") && call.Int("updated") >= call.User.FriendsRevision && call.User.FriendsRevision > 0)
        {
            return Answer(NotModified);
        }
        return FriendsAnswer(call.User, false);
    }

    /// <summary>userName: the player of that name (PreferencesResponse, as NetworkController.OnSearchFriends shows it); 404 when there is none.</summary>
    Json SearchPlayers(Call call)
    {
        var found = store.FindByName(call.Text("userName").Trim());
        if (found == null || found == call.User)
        {
            return Error(NotFound, "no such user");
        }
        Json answer = Entry(found, call.User);
        answer["code"] = Ok;
        return answer;
    }

    Json FriendsAnswer(User me, bool withRequests)
    {
        var ids = withRequests
            ? store.Links.Where(l => l.From == me.Id || l.To == me.Id).Select(l => l.From == me.Id ? l.To : l.From)
            : store.FriendIds(me.Id);
        Json answer = FriendsAnswer(ids, me);
        answer["lastupdate"] = me.FriendsRevision;
        return answer;
    }

    Json FriendsAnswer(IEnumerable<int> ids, User viewer)
    {
        Json answer = Answer(Ok);
        answer["friends"] = ids.Select(id => store.FindUser(id)).Where(u => u != null)
            .OrderBy(u => u.Nickname, StringComparer.OrdinalIgnoreCase).Select(u => (object)Entry(u, viewer)).ToList();
        return answer;
    }

    /// <summary>t: asks that player to be friends, or accepts when that player asked first; answers the friends list.</summary>
    Json AddFriend(Call call)
    {
        var other = store.FindUser(call.Int("t"));
        if (other == null || other == call.User)
        {
            return Error(NotFound, "no such user");
        }
        AskFriend(call.User, other);
        return FriendsAnswer(call.User, true);
    }

    void AskFriend(User me, User other)
    {
        var link = store.FindLink(me.Id, other.Id);
        if (link == null)
        {
            store.Links.Add(new FriendLink { From = me.Id, To = other.Id });
        }
        else if (!link.Accepted && link.To == me.Id)
        {
            link.Accepted = true;
        }
        else
        {
            return;
        }
        store.TouchFriends(me.Id, other.Id);
    }

    /// <summary>t: the player whose request is accepted.</summary>
    Json AcceptFriend(Call call)
    {
        var link = store.Links.FirstOrDefault(l => !l.Accepted && l.From == call.Int("t") && l.To == call.User.Id);
        if (link == null)
        {
            return Error(NotFound, "no such request");
        }
        link.Accepted = true;
        store.TouchFriends(link.From, link.To);
        return FriendsAnswer(call.User, true);
    }

    /// <summary>t: the player whose request is declined.</summary>
    Json DeclineFriend(Call call)
    {
        var link = store.Links.FirstOrDefault(l => !l.Accepted && l.From == call.Int("t") && l.To == call.User.Id);
        if (link == null)
        {
            return Error(NotFound, "no such request");
        }
        store.Links.Remove(link);
        store.TouchFriends(link.From, link.To);
        return FriendsAnswer(call.User, true);
    }

    Json RemoveFriend(Call call)
    {
        return RemoveFriend(call, true);
    }

    /// <summary>t: ends a friendship or withdraws a request; the lobby's form answers the accepted friends only.</summary>
    Json RemoveFriend(Call call, bool withRequests)
    {
        var link = store.FindLink(call.User.Id, call.Int("t"));
        if (link == null)
        {
            return Error(NotFound, "no such friend");
        }
        store.Links.Remove(link);
        store.TouchFriends(link.From, link.To);
        return FriendsAnswer(call.User, withRequests);
    }

    /// <summary>userName: asks the player of that name to be friends (LobbyResponse; the client then opens its friends).</summary>
    Json InviteByName(Call call)
    {
        var other = store.FindByName(call.Text("userName").Trim());
        if (other == null || other == call.User)
        {
            return Error(NotFound, "no such user");
        }
        AskFriend(call.User, other);
        return Answer(Ok);
    }

    /// <summary>
    /// challengeId, text, time: a chat message in a game's room (0: the room every player shares).
    /// Answers the messages newer than time (IndexResponse) and pushes the new one to the room's
    /// other players on the push channel ("[auth]" and the same answer, WebSocketController).
    /// </summary>
    Json SendMessage(Call call)
    {
        int room = call.Int("challengeId");
        if (!store.InRoom(room, call.User.Id))
        {
            return Error(NotFound, "no such game");
        }
        string text = call.Text("text");
        if (text.Trim().Length == 0)
        {
            return Answer(Forbidden);
        }
        var message = store.AddMessage(room, call.User.Id, text);
        var pushed = new List<int>();
        foreach (int member in store.RoomMembers(room).Where(id => id != call.User.Id))
        {
            store.TouchProfile(store.FindUser(member));
            pushed.Add(member);
        }
        string push = "[auth] " + System.Text.Json.JsonSerializer.Serialize<Dictionary<string, object>>(Messages(room, message.Id - 1));
        foreach (int member in pushed)
        {
            channel.Push(member, push);
        }
        return Messages(room, call.Int("time"));
    }

    /// <summary>challengeId, time: the room's messages newer than time; they count as read.</summary>
    Json ReadMessages(Call call)
    {
        int room = call.Int("challengeId");
        if (!store.InRoom(room, call.User.Id))
        {
            return Error(NotFound, "no such game");
        }
        var last = store.Messages.LastOrDefault(m => m.Room == room);
        if (last != null && store.MarkRead(room, call.User.Id, last.Id))
        {
            // The profile's count of unread messages changed.
            store.TouchProfile(call.User);
        }
        return Messages(room, call.Int("time"));
    }

    /// <summary>
    /// IndexResponse: the room's id, the messages after the given one in order, and as "time" the
    /// last message's id, which the client sends back to get only newer ones.
    /// </summary>
    Json Messages(int room, int after)
    {
        var messages = store.Messages.Where(m => m.Room == room && m.Id > after).ToList();
        Json answer = Answer(Ok);
        answer["id"] = room;
        answer["time"] = messages.Count > 0 ? messages[messages.Count - 1].Id : after;
        answer["messages"] = messages.Select(m => (object)new Json
        {
            { "id", m.Id },
            { "master_id", m.AuthorId },
            { "text", m.Text },
            { "created_at", m.Created }
        }).ToList();
        return answer;
    }

    /// <summary>
    /// challengeId: the rooms with messages this player has not read (PingResponse.list), the
    /// asked room first; an empty list when there are none.
    /// </summary>
    Json PingMessages(Call call)
    {
        int asked = call.Int("challengeId");
        int me = call.User.Id;
        var rooms = store.RoomsOf(me).OrderBy(room => room == asked ? 0 : 1).ThenBy(room => room)
            .Select(room => new { room, unread = store.Unread(room, me) }).Where(r => r.unread > 0);
        Json answer = Answer(Ok);
        answer["list"] = rooms.Select(r => (object)new Json { { "id", r.room.ToString() }, { "new_messages", r.unread } }).ToList();
        return answer;
    }
}

// Stand-in for the game's server: its push channel, a small XMPP service on a WebSocket (one stanza a text frame) that signs players in with SASL PLAIN (user id and token), binds them, routes their chat messages and pushes the server's own.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace GameServerStandIn;

internal sealed class PushChannel
{
    /// <summary>The XMPP domain: the server's host (WebSocketConfig.SERVER is the channel's host name).</summary>
    public const string Domain = "127.0.0.1";

    static readonly XNamespace Framing = "urn:ietf:params:xml:ns:xmpp-framing";
    static readonly XNamespace Streams = "http://etherx.jabber.org/streams";
    static readonly XNamespace Sasl = "urn:ietf:params:xml:ns:xmpp-sasl";
    static readonly XNamespace Bind = "urn:ietf:params:xml:ns:xmpp-bind";
    static readonly XNamespace Roster = "jabber:iq:roster";
    static readonly XNamespace Client = "jabber:client";

    sealed class Connection
    {
        public WebSocket Socket;
        public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
        public int UserId;
        public bool Authenticated;
        public bool Bound;
        public string Resource;
    }

    readonly GameServer server;
    readonly List<Connection> connections = new List<Connection>();
    int lastId;

    public PushChannel(GameServer server)
    {
        this.server = server;
    }

    /// <summary>Serves one client until it closes the stream or the socket.</summary>
    public async Task Accept(HttpListenerContext context)
    {
        string asked = context.Request.Headers["Sec-WebSocket-Protocol"] ?? string.Empty;
        bool xmpp = asked.Split(',').Any(p => p.Trim() == "xmpp");
        var socket = (await context.AcceptWebSocketAsync(xmpp ? "xmpp" : null)).WebSocket;
        var connection = new Connection { Socket = socket };
        lock (connections) connections.Add(connection);
        try
        {
            var buffer = new byte[8192];
            var frame = new MemoryStream();
            while (socket.State == WebSocketState.Open)
            {
                var received = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                if (received.MessageType == WebSocketMessageType.Close)
                {
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                    break;
                }
                frame.Write(buffer, 0, received.Count);
                if (!received.EndOfMessage) continue;
                string text = Encoding.UTF8.GetString(frame.ToArray());
                frame.SetLength(0);
                await Receive(connection, XElement.Parse(text));
            }
        }
        catch (Exception)
        {
            // A client gone without closing, or a frame that is not XML: the connection ends.
        }
        finally
        {
            lock (connections) connections.Remove(connection);
            socket.Dispose();
        }
    }

    async Task Receive(Connection connection, XElement stanza)
    {
        switch (stanza.Name.LocalName)
        {
            case "open":
                await Send(connection, new XElement(Framing + "open",
                    new XAttribute("from", Domain), new XAttribute("id", NextId()), new XAttribute("version", "1.0")));
                var features = new XElement(Streams + "features", new XAttribute(XNamespace.Xmlns + "stream", Streams.NamespaceName));
                if (connection.Authenticated)
                {
                    features.Add(new XElement(Bind + "bind"));
                }
                else
                {
                    features.Add(new XElement(Sasl + "mechanisms", new XElement(Sasl + "mechanism", "PLAIN")));
                }
                await Send(connection, features);
                break;
            case "auth":
                await Authenticate(connection, stanza);
                break;
            case "iq":
                await AnswerIq(connection, stanza);
                break;
            case "message":
                if (connection.Bound)
                {
                    Route(connection, stanza);
                }
                break;
            case "close":
                await Send(connection, new XElement(Framing + "close"));
                await connection.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                break;
        }
    }

    /// <summary>SASL PLAIN: "[authzid] NUL user id NUL token", the token the account's logins answer.</summary>
    async Task Authenticate(Connection connection, XElement auth)
    {
        string[] parts = new string[0];
        try
        {
            parts = Encoding.UTF8.GetString(Convert.FromBase64String(auth.Value.Trim())).Split('\0');
        }
        catch (FormatException)
        {
        }
        int userId;
        if ((string)auth.Attribute("mechanism") == "PLAIN" && parts.Length == 3 && int.TryParse(parts[1], out userId) && server.CheckToken(userId, parts[2]))
        {
            connection.UserId = userId;
            connection.Authenticated = true;
            await Send(connection, new XElement(Sasl + "success"));
        }
        else
        {
            await Send(connection, new XElement(Sasl + "failure", new XElement(Sasl + "not-authorized")));
        }
    }

    async Task AnswerIq(Connection connection, XElement iq)
    {
        string type = (string)iq.Attribute("type");
        if (type != "get" && type != "set")
        {
            return;
        }
        var result = new XElement(Client + "iq", new XAttribute("type", "result"), new XAttribute("id", (string)iq.Attribute("id") ?? string.Empty));
        var bind = iq.Element(Bind + "bind");
        if (bind != null && connection.Authenticated)
        {
            string resource = (string)bind.Element(Bind + "resource");
            connection.Resource = string.IsNullOrEmpty(resource) ? "game" + NextId() : resource;
            connection.Bound = true;
            result.Add(new XElement(Bind + "bind", new XElement(Bind + "jid", Jid(connection))));
        }
        else if (iq.Element(Roster + "query") != null)
        {
            // No roster is kept: friends come through the HTTP methods.
            result.Add(new XElement(Roster + "query"));
        }
        await Send(connection, result);
    }

    /// <summary>A message to "id@domain" goes to that user's connections, from the sender.</summary>
    void Route(Connection from, XElement message)
    {
        string to = (string)message.Attribute("to") ?? string.Empty;
        int userId;
        if (!int.TryParse(to.Split('@')[0], out userId))
        {
            return;
        }
        var copy = new XElement(message);
        copy.SetAttributeValue("from", Jid(from));
        Deliver(userId, copy);
    }

    /// <summary>Pushes a chat message with the body from the server to each of the user's connections.</summary>
    public void Push(int userId, string body)
    {
        Deliver(userId, new XElement(Client + "message",
            new XAttribute("from", Domain), new XAttribute("to", userId + "@" + Domain), new XAttribute("type", "chat"),
            new XElement(Client + "body", body)));
    }

    void Deliver(int userId, XElement stanza)
    {
        List<Connection> targets;
        lock (connections) targets = connections.Where(c => c.Bound && c.UserId == userId).ToList();
        foreach (var target in targets)
        {
            _ = Send(target, stanza);
        }
    }

    public void CloseAll()
    {
        lock (connections)
        {
            foreach (var connection in connections) connection.Socket.Abort();
            connections.Clear();
        }
    }

    static string Jid(Connection connection)
    {
        return connection.UserId + "@" + Domain + "/" + connection.Resource;
    }

    string NextId() { return Interlocked.Increment(ref lastId).ToString(); }

    async Task Send(Connection connection, XElement stanza)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(stanza.ToString(SaveOptions.DisableFormatting));
        await connection.SendLock.WaitAsync();
        try
        {
            if (connection.Socket.State == WebSocketState.Open)
            {
                await connection.Socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
            }
        }
        catch (Exception)
        {
            // The client is gone; its receive loop ends the connection.
        }
        finally
        {
            connection.SendLock.Release();
        }
    }
}

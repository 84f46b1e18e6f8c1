// Stand-in for agsXMPP's client connection: a small XMPP client over a WebSocket (RFC 7395, one stanza per text frame) that signs in with SASL PLAIN, binds a resource and raises its events for what arrives.
using System;
using System.IO;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace agsXMPP.net
{
    /// <summary>
    /// Only a WebSocket transport is defined here; agsXMPP's own enum names a direct socket and
    /// HTTP transports instead.
    /// </summary>
    public enum SocketConnectionType { WebSocket }
}

namespace agsXMPP
{
    // Inside the namespace, so that these win over any like-named global types of the game.
    using agsXMPP.net;
    using agsXMPP.protocol.client;
    using agsXMPP.protocol.iq.roster;
    using agsXMPP.Xml.Dom;

    public class XmppClientConnection
    {
        static readonly XNamespace Framing = "urn:ietf:params:xml:ns:xmpp-framing";
        static readonly XNamespace Sasl = "urn:ietf:params:xml:ns:xmpp-sasl";
        static readonly XNamespace Bind = "urn:ietf:params:xml:ns:xmpp-bind";
        static readonly XNamespace Roster = "jabber:iq:roster";

        readonly SocketConnectionType connectionType;
        readonly SemaphoreSlim sendLock = new SemaphoreSlim(1, 1);
        ClientWebSocket socket;
        string username, password;
        bool saslDone, closing;
        int lastId;
        string bindId, rosterId;

        public XmppClientConnection(SocketConnectionType connectionType) { this.connectionType = connectionType; }

        /// <summary>The host to connect to: a ws:// or wss:// address, or a host name reached at ws://host:Port/.</summary>
        public string ConnectServer { get; set; }
        /// <summary>The XMPP domain the user signs in to.</summary>
        public string Server { get; set; }
        public int Port { get; set; }
        /// <summary>Ask for the roster once signed in.</summary>
        public bool AutoRoster { get; set; } = true;
        /// <summary>Send the user's presence once signed in.</summary>
        public bool AutoPresence { get; set; } = true;
        /// <summary>Ask for the server's agents once signed in; this client asks for none.</summary>
        public bool AutoAgents { get; set; } = true;
        public bool Authenticated { get; private set; }
        public ShowType Show { get; set; }

        /// <summary>
        /// The events here are plain Action delegates, while agsXMPP declares its own handler
        /// delegate types, such as ObjectHandler, so a handler method must match these signatures.
        /// </summary>
        public event Action<object> OnLogin;
        public event Action<object> OnClose;
        public event Action<object, Element> OnStreamError;
        public event Action<object, Element> OnAuthError;
        public event Action<object, Exception> OnSocketError;
        public event Action<object, Message> OnMessage;
        public event Action<object, Presence> OnPresence;
        public event Action<object, RosterItem> OnRosterItem;
        public event Action<object> OnRosterEnd;
        public event Action<object, IQ> OnIq;

        /// <summary>Connects and signs in as username@Server in the background; the events report how it goes.</summary>
        public void Open(string username, string password)
        {
            this.username = username;
            this.password = password;
            saslDone = closing = Authenticated = false;
            var s = socket = new ClientWebSocket();
            s.Options.AddSubProtocol("xmpp");
            Task.Run(() => Run(s));
        }

        public void Close()
        {
            var s = socket;
            closing = true;
            Authenticated = false;
            if (s == null) return;
            if (s.State != WebSocketState.Open)
            {
                // Still connecting: the attempt is given up.
                s.Abort();
                return;
            }
            try
            {
                SendText(new XElement(Framing + "close").ToString(SaveOptions.DisableFormatting)).Wait(TimeSpan.FromSeconds(5));
                s.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).Wait(TimeSpan.FromSeconds(5));
            }
            catch (Exception) { }
            // A server that never answers the close is cut off.
            Task.Delay(5000).ContinueWith(_ => { if (s.State != WebSocketState.Closed) s.Abort(); });
        }

        public void Send(Element element) { SendText(element.ToString()).Wait(); }

        public void SendMyPresence() { Send(new Presence(Show)); }

        Uri Address()
        {
            string host = ConnectServer ?? Server;
            if (host.Contains("://")) return new Uri(host);
            return new Uri("ws://" + host + (Port > 0 ? ":" + Port : "") + "/");
        }

        async Task Run(ClientWebSocket s)
        {
            try
            {
                await s.ConnectAsync(Address(), CancellationToken.None);
                await OpenStream();
                var buffer = new byte[8192];
                var frame = new MemoryStream();
                while (s.State == WebSocketState.Open)
                {
                    var received = await s.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (received.MessageType == WebSocketMessageType.Close) break;
                    frame.Write(buffer, 0, received.Count);
                    if (!received.EndOfMessage) continue;
                    string text = Encoding.UTF8.GetString(frame.ToArray());
                    frame.SetLength(0);
                    await Receive(XElement.Parse(text));
                }
                if (s.State == WebSocketState.CloseReceived)
                    await s.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
            }
            catch (Exception e)
            {
                if (!closing && OnSocketError != null) OnSocketError(this, e);
            }
            Authenticated = false;
            if (socket == s) socket = null;
            s.Dispose();
            if (OnClose != null) OnClose(this);
        }

        async Task Receive(XElement x)
        {
            switch (x.Name.LocalName)
            {
                case "features":
                    if (!saslDone)
                    {
                        // PLAIN is sent whatever mechanisms the features list, and neither
                        // STARTTLS nor stream compression is ever negotiated; agsXMPP chooses
                        // among the offered mechanisms and can negotiate both.
                        string credentials = Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + username + "\0" + password));
                        await SendText(new XElement(Sasl + "auth", new XAttribute("mechanism", "PLAIN"), credentials).ToString(SaveOptions.DisableFormatting));
                    }
                    else if (x.Elements().Any(e => e.Name.LocalName == "bind"))
                    {
                        bindId = NextId();
                        await SendText(new XElement(protocol.Stanza.Client + "iq", new XAttribute("type", "set"), new XAttribute("id", bindId), new XElement(Bind + "bind")).ToString(SaveOptions.DisableFormatting));
                    }
                    else
                    {
                        await SignedIn();
                    }
                    break;
                case "success":
                    // The stream starts over once the user is authenticated.
                    saslDone = true;
                    await OpenStream();
                    break;
                case "failure":
                    if (OnAuthError != null) OnAuthError(this, new Element(x));
                    Close();
                    break;
                case "error":
                    if (OnStreamError != null) OnStreamError(this, new Element(x));
                    break;
                case "close":
                    // The server ends the stream; after our own close this is its answer.
                    if (!closing) Close();
                    break;
                case "message":
                    if (OnMessage != null) OnMessage(this, new Message(x));
                    break;
                case "presence":
                    if (OnPresence != null) OnPresence(this, new Presence(x));
                    break;
                case "iq":
                    string id = (string)x.Attribute("id");
                    if (id != null && id == bindId)
                    {
                        bindId = null;
                        if ((string)x.Attribute("type") == "result") await SignedIn();
                        else
                        {
                            if (OnAuthError != null) OnAuthError(this, new Element(x));
                            Close();
                        }
                    }
                    else if (id != null && id == rosterId)
                    {
                        rosterId = null;
                        var query = x.Elements().FirstOrDefault(e => e.Name.LocalName == "query");
                        if (query != null && OnRosterItem != null)
                            foreach (var item in query.Elements().Where(e => e.Name.LocalName == "item"))
                                OnRosterItem(this, new RosterItem(item));
                        if (OnRosterEnd != null) OnRosterEnd(this);
                    }
                    else if (OnIq != null) OnIq(this, new IQ(x));
                    break;
            }
        }

        async Task SignedIn()
        {
            Authenticated = true;
            if (OnLogin != null) OnLogin(this);
            if (AutoRoster)
            {
                rosterId = NextId();
                await SendText(new XElement(protocol.Stanza.Client + "iq", new XAttribute("type", "get"), new XAttribute("id", rosterId), new XElement(Roster + "query")).ToString(SaveOptions.DisableFormatting));
            }
            if (AutoPresence) await SendText(new Presence(Show).ToString());
        }

        Task OpenStream()
        {
            return SendText(new XElement(Framing + "open", new XAttribute("to", Server ?? string.Empty), new XAttribute("version", "1.0")).ToString(SaveOptions.DisableFormatting));
        }

        string NextId() { return "agsxmpp_" + Interlocked.Increment(ref lastId); }

        /// <summary>Sends one frame; a connection that is not open sends nothing.</summary>
        async Task SendText(string text)
        {
            var s = socket;
            if (s == null || s.State != WebSocketState.Open) return;
            await sendLock.WaitAsync();
            try
            {
                await s.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(text)), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            finally { sendLock.Release(); }
        }
    }
}

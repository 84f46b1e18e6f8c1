// Stand-in for agsXMPP's stanzas (agsXMPP.protocol…: Message, IQ, Presence, RosterItem), read from and written to the XML of the stream.
using System;
using System.Xml.Linq;
using agsXMPP.Xml.Dom;

namespace agsXMPP.protocol
{
    /// <summary>The addressing every stanza carries.</summary>
    public class Stanza : agsXMPP.Xml.Dom.Element
    {
        internal static readonly XNamespace Client = "jabber:client";

        internal Stanza(XElement node) : base(node) { }

        public string To { get { return GetAttribute("to"); } set { SetAttribute("to", value); } }
        public string From { get { return GetAttribute("from"); } set { SetAttribute("from", value); } }
        public string Id { get { return GetAttribute("id"); } set { SetAttribute("id", value); } }
    }
}

namespace agsXMPP.protocol.client
{
    public enum MessageType { normal, error, chat, groupchat, headline }

    public enum IqType { get, set, result }

    public enum ShowType { NONE, chat }

    public class Message : Stanza
    {
        public Message(string to, MessageType type, string body) : base(new XElement(Client + "message"))
        {
            To = to;
            SetAttribute("type", type.ToString());
            Node.Add(new XElement(Client + "body", body));
        }

        internal Message(XElement node) : base(node) { }

        public string Body { get { return GetTag("body"); } }

        /// <summary>The message's type; a message without one is a normal message.</summary>
        public MessageType Type
        {
            get
            {
                MessageType type;
                return Enum.TryParse(GetAttribute("type"), out type) ? type : MessageType.normal;
            }
        }
    }

    public class IQ : Stanza
    {
        public IQ(IqType type, string from, string to) : base(new XElement(Client + "iq"))
        {
            SetAttribute("type", type.ToString());
            From = from;
            To = to;
        }

        internal IQ(XElement node) : base(node) { }
    }

    public class Presence : Stanza
    {
        /// <summary>The user's own presence; NONE sends no show element (plainly available).</summary>
        internal Presence(ShowType show) : base(new XElement(Client + "presence"))
        {
            if (show != ShowType.NONE) Node.Add(new XElement(Client + "show", show.ToString()));
        }

        internal Presence(XElement node) : base(node) { }
    }
}

namespace agsXMPP.protocol.iq.roster
{
    /// <summary>One contact of the roster the server sends.</summary>
    public class RosterItem : agsXMPP.Xml.Dom.Element
    {
        internal RosterItem(XElement node) : base(node) { }
    }
}

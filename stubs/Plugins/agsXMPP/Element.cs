// Stand-in for agsXMPP's XML element (agsXMPP.Xml.Dom.Element): an XMPP stanza or stream element, kept as an XElement.
using System.Linq;
using System.Xml.Linq;

namespace agsXMPP.Xml.Dom
{
    public class Element
    {
        internal readonly XElement Node;

        internal Element(XElement node) { Node = node; }

        /// <summary>The first child element with this tag name, whatever its namespace; null if there is none.</summary>
        public Element SelectSingleElement(string tagName)
        {
            var child = Node.Elements().FirstOrDefault(e => e.Name.LocalName == tagName);
            return child == null ? null : new Element(child);
        }

        protected string GetAttribute(string name) { return (string)Node.Attribute(name); }

        protected void SetAttribute(string name, string value) { Node.SetAttributeValue(name, value); }

        /// <summary>The text of the first child element with this tag name; null if there is none.</summary>
        protected string GetTag(string tagName)
        {
            var child = SelectSingleElement(tagName);
            return child == null ? null : child.Node.Value;
        }

        /// <summary>The element as the XML text sent in one WebSocket frame.</summary>
        public override string ToString() { return Node.ToString(SaveOptions.DisableFormatting); }
    }
}

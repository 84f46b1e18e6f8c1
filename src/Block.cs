/*
 * Pairs a title with text, read from the XML Title and Text elements.
 */
using System.Xml.Serialization;

public class Block
{
	[XmlElement("Title")]
	public string title;
	
	[XmlElement("Text")]
	public string text;
}

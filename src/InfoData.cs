using System.Xml.Serialization;

/// <summary>
/// A control's help text, read from its XML config (ControllInfo): the name and description keys,
/// the picture's Resources path ("image_team" plus a digit stands for the own team's picture) and
/// an optional further text.
/// </summary>
[XmlRoot("InfoData")]
public class InfoData
{
    [XmlElement("Name")]
    public string Name;

    [XmlElement("Description")]
    public string Description;

    [XmlElement("ImageTexture")]
    public string ImageTexture;

    [XmlElement("AdditionalInfo")]
    public string additionalInfo;
}

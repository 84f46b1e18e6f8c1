/*
 * Product config read from XML: a description plus avatars listed as Avatar elements under
 * Avatars.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

public class AvatarPack : BaseProductConfig
{
    [XmlElementAttribute("Description")]
    public string description;
    [XmlArrayItemAttribute("Avatar")]
    [XmlArrayAttribute("Avatars")]
    public List<Avatar> avatars = new List<Avatar>();
}

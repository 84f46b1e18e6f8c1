using System.Xml.Serialization;

public class WheelProduct : BaseProductConfig
{
  [XmlElement("Icon")]
  public string Image;
}

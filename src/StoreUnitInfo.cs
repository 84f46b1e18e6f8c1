using UnityEngine;
using System;
using System.Xml.Serialization;

/// <summary>
/// This class partially defines UnitConfig, it is used for deserialization of xml.
/// </summary>
public class StoreUnitInfo
{  
    /// <summary>
    /// Type of unit
    /// </summary>
    [XmlElement("Type")]
    public string type = string.Empty;

    /// <summary>
    /// Name to be localized
    /// </summary>
    [XmlElement("Name")]
    public string name = string.Empty;

    /// <summary>
    /// Card of unit
    /// </summary>
    [XmlElement("Card")]
    public string card = string.Empty;

    /// <summary>
    /// Description to be localized
    /// </summary>
    [XmlElement("Description")]
    public string description = string.Empty;
}

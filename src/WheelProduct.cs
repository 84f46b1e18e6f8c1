/*
 * Wheel prize product; adds no members to its base configuration.
 */
using System.Xml.Serialization;

public class WheelProduct : BaseProductConfig
{
}

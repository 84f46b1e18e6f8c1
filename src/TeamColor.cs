/*
 * One color choice for a team read from XML; main marks the entry GetMainTeamColorData returns.
 */
using System.Xml.Serialization;
using UnityEngine;

public class TeamColor
{
	[XmlElement("UID")]
	public int uid;

	[XmlElement("Main")]
	public bool main;

	[XmlElement("Team")]
	public Team team = Team.NONE;

	[XmlElement("Color")]
	public Color32 color = Color.white;
}

/*
 * Singleton list of team colors, deserialized from the TeamColorsConfig text resource on the first
 * read of Instance. Lookups search that list by uid, by team, or for a team's main entry.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class TeamColorsConfig : BaseProductConfig
{
	private static TeamColorsConfig _instance;

	[XmlArray("TeamColors"), XmlArrayItem("TeamColor")]
	public List<TeamColor> teamColors = new List<TeamColor>();

	public static TeamColorsConfig Instance
	{
		get
		{
			if (TeamColorsConfig._instance == null)
			{
				TeamColorsConfig._instance = new TeamColorsConfig();
				TextAsset textAsset = ResourcesHelper.Load("TeamColorsConfig", typeof(TextAsset)) as TextAsset;
				XmlSerializer xmlSerializer = new XmlSerializer(typeof(TeamColorsConfig), new XmlRootAttribute("TeamColorsConfig"));
				using (TextReader textReader = new StringReader(textAsset.text))
				{
					TeamColorsConfig._instance = (xmlSerializer.Deserialize(textReader) as TeamColorsConfig);
				}
				// The SKU suffix is appended after deserializing, and the name key is registered
				// under that suffixed sku.
				TeamColorsConfig._instance.sku += ShopController.skuSuffix;
				BaseProductConfig.nameIDs[TeamColorsConfig._instance.sku] = TeamColorsConfig._instance.name;
			}
			return TeamColorsConfig._instance;
		}
	}

	public Color GetTeamColorByUID(int uid)
	{
		for (int i = 0; i < this.teamColors.Count; i++)
		{
			if (this.teamColors[i].uid == uid)
			{
				return this.teamColors[i].color;
			}
		}
		// An unknown uid yields white, the same as TeamColor's default color.
		return Color.white;
	}

	public List<TeamColor> GetTeamColorsList(Team team)
	{
		// Returns a new list, empty when the team has no colors.
		return this.teamColors.FindAll((TeamColor item) => item.team == team);
	}

	public TeamColor GetMainTeamColorData(Team team)
	{
		// Null when no entry for the team is marked main; with several, the first in list order
		// wins.
		return this.teamColors.Find((TeamColor item) => item.team == team && item.main);
	}
}

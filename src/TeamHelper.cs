/*
 * Static helpers that map a battle side (TEAM_1 or TEAM_2) to the team id GameController holds for
 * it, and from there to that team's config name, flag and display colour. Any other side gives -1,
 * an empty string or white.
 */
using UnityEngine;

public class TeamHelper
{
    public static string GetTeamFractionNameFromConfig(int teamId)
    {
        var teamConfig = TeamsConfig.Instance.getTeamById(teamId);
        return teamConfig.name;
    }


    /// <summary>
    /// Any side other than TEAM_1 or TEAM_2 gives -1. getTeamById then returns null unless some
    /// config uses id -1.
    /// </summary>
    public static int GetTeamIdFromTeam(Team team)
    {
        if (team == Team.TEAM_1)
            return GameController.TeamId1;
        if (team == Team.TEAM_2)
            return GameController.TeamId2;
        return -1;
    }

    /// <summary>
    /// The flag the side's team flies, as its config gives it; None when the side has no team.
    /// </summary>
    public static TeamFlag TeamFlags(Team team)
    {
        TeamConfig teamConfig = TeamsConfig.Instance.getTeamById(GetTeamIdFromTeam(team));
        return teamConfig != null ? teamConfig.flag : TeamFlag.None;
    }

    public static string GetTeamFractionNameFromConfig(Team team)
    {
        if (team == Team.TEAM_1)
            return GetTeamFractionNameFromConfig(GameController.TeamId1);
        if (team == Team.TEAM_2)
            return GetTeamFractionNameFromConfig(GameController.TeamId2);
        return string.Empty;
    }

    public static Color GetTeamColor(Team team)
    {
        // In a server or offline game, a side that is not the player's own gets the current
        // network session's opponent colour when that value is non-zero. Otherwise it gets the
        // side's main colour, and an unknown side gets white.
        if (GameController.isServerOrOfflineGame() && GameController.Instance != null && GameController.Instance.OwnTeam != team)
        {
            if (team == Team.TEAM_1 || team == Team.TEAM_2)
            {
                if (NetworkController.Instance.Current.OpponentTeamColor != 0)
                    return TeamColorsConfig.Instance.GetTeamColorByUID(NetworkController.Instance.Current.OpponentTeamColor);
                else
                    return (Color)TeamColorsConfig.Instance.GetMainTeamColorData(team).color;
            }
            else
            {
                return Color.white;
            }
        }

        if (team == Team.TEAM_1)
        {
            // On the own-side path, the colour UID is read from encrypted prefs. A value of 0
            // means no colour was stored, so the side's main colour is used.
            int colorUID = PlayerPrefsExt.GetEncryptedInt("TEAM_1_COLORS");
            if (colorUID == 0) return (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_1).color;
            return TeamColorsConfig.Instance.GetTeamColorByUID(colorUID);
        }
        if (team == Team.TEAM_2)
        {
            int colorUID = PlayerPrefsExt.GetEncryptedInt("TEAM_2_COLORS");
            if (colorUID == 0) return (Color)TeamColorsConfig.Instance.GetMainTeamColorData(Team.TEAM_2).color;
            return TeamColorsConfig.Instance.GetTeamColorByUID(colorUID);
        }
        return Color.white;
    }
}

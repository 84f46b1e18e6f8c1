
/// <summary>
/// A selectable board unit whose static helpers add up health over every VictoryUnit of a team in
/// the shared unit list. They compare that sum either with the current map's per-team maximum or
/// with the units' own maxima. They also count the team's units that are alive and deployed.
/// </summary>
public class VictoryUnit : BaseCharacter
{
    #region public methods

    /// <summary>
    /// Hides the base Awake with new, calls the base first, then marks the unit selectable.
    /// </summary>
    protected new void Awake()
    {
        base.Awake();
        IsSelectable = true;
    }

    #endregion

    #region static calculations

    /// <summary>
    /// Returns the team's current health as a fraction of the map's maximum for that team, counting
    /// every victory unit whether alive or not. Units at 30 and 20 against a maximum of 100 give
    /// 0.5. A team other than the two, or a zero maximum, gives 1.
    /// </summary>
    public static float CalcHealthPercentForTeam(Team team)
    {
        int allMaxHealth = 0;
        if (team == Team.TEAM_1)
        {
            allMaxHealth = GameController.Instance.CurrentMap.Team1MaxHealth;
        }
        else if (team == Team.TEAM_2)
        {
            allMaxHealth = GameController.Instance.CurrentMap.Team2MaxHealth;
        }

        int all = 0;
        foreach (BaseUnit unit in _allUnits)
        {
            if (!(unit is VictoryUnit))
            {
                continue;
            }

            VictoryUnit v = unit as VictoryUnit;

            if (v.team == team)
            {
                all += v.CurrentHealth;
            }
        }

        return allMaxHealth != 0 ? (float)all / (float)allMaxHealth : 1f;
    }

    /// <summary>
    /// Sums the units' own MaxHealth instead of reading the map's per-team value.
    /// </summary>
    public static int CalcTeamMaxHealth(Team team)
    {
        int all = 0;
        foreach (BaseUnit unit in _allUnits)
        {
            if (!(unit is VictoryUnit))
            {
                continue;
            }

            VictoryUnit v = unit as VictoryUnit;

            if (v.team == team)
            {
                all += v.MaxHealth;
            }
        }

        return all;
    }

    public static int CalcTeamHealth(Team team)
    {
        int all = 0;
        foreach (BaseUnit unit in _allUnits)
        {
            if (!(unit is VictoryUnit))
            {
                continue;
            }

            VictoryUnit v = unit as VictoryUnit;

            if (v.team == team)
            {
                all += v.CurrentHealth;
            }
        }

        return all;
    }

    /// <summary>
    /// True when the team's summed current health equals the map's maximum for it. For any other
    /// team the maximum stays 0 after the logged error, so the result is true only if that sum is
    /// 0.
    /// </summary>
    public static bool IsTeamHaveAllHealthInAllMaps(Team team)
    {
        int allMaxHealth = 0;
        switch(team)
        {
            case Team.TEAM_1:
                allMaxHealth = GameController.Instance.CurrentMap.Team1MaxHealth;
                break;
            case Team.TEAM_2:
                allMaxHealth = GameController.Instance.CurrentMap.Team2MaxHealth;
                break;
            default:
                DebugUtils.LogError("return false here");
                break;
        }

        int all = 0;
        foreach (BaseUnit unit in _allUnits)
        {
            if (!(unit is VictoryUnit))
            {
                continue;
            }

            VictoryUnit v = unit as VictoryUnit;

            if (v.team == team)
            {
                all += v.CurrentHealth;
            }
        }

        return allMaxHealth == all;
    }

    #endregion

    /// <summary>
    /// The number of the team's victory units still standing on the board.
    /// </summary>
    public static int GetCount(Team team)
    {
        int count = 0;
        foreach (BaseUnit unit in _allUnits)
        {
            if (unit is VictoryUnit && unit.team == team && unit.IsAlive && unit.IsDeployed(null))
            {
                count++;
            }
        }
        return count;
    }
}

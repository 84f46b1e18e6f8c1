/*
 * Extension methods that call back on each tile that an ability, an ability list or a card
 * accepts, and that pick a tile's visible helper unit with the highest help priority.
 */
using System.Collections.Generic;

public static class TileUtils
{
    public static void AddVisualEffectToTile(this List<Tile> tiles, List<Ability> abilities, Callback<Tile> action)
    {
        // The action runs once per matching ability, so a tile that several abilities accept is
        // passed to it several times.
        for (int t = 0; t < tiles.Count; t++)
        {
            for (int a = 0; a < abilities.Count; a++)
            {
                if (abilities[a].IsAbilityValidForDest(tiles[t]))
                {
                    action(tiles[t]);
                }
            }
        }
    }

    public static void AddVisualEffectToTile(this List<Tile> tiles, Ability ability, Callback<Tile> action)
    {
        for (int t = 0; t < tiles.Count; t++)
        {
            if (ability.IsAbilityValidForDest(tiles[t]))
            {
                action(tiles[t]);
            }
        }
    }

    public static void AddVisualEffectToTile(this List<Tile> tiles, Card card, Callback<Tile> action)
    {
        for (int t = 0; t < tiles.Count; t++)
        {
            if (card.IsAvailable(tiles[t]))
            {
                action(tiles[t]);
            }
        }
    }

    public static BaseUnit GetHelpCritic(this Tile a)
    {
        List<BaseUnit> units = a.GetUnits();
        BaseUnit critic = null;
        int helpPriorityTemp = -1;
        // Only units that are visible now and able to help are considered.
        List<BaseUnit> baseUnitList = units.FindAll(delegate (BaseUnit p) { return p.IsVisibleNow && p.CanHelp(); });

        // The strict greater-than keeps the first unit among equal priorities. Because the running
        // best starts at -1, a unit with priority -1 or lower is never picked, and null comes back
        // when none qualifies.
        foreach (BaseUnit unit in baseUnitList)
        {
            if (unit.helpPriority > helpPriorityTemp)
            {
                critic = unit;
                helpPriorityTemp = unit.helpPriority;
            }
        }

        return critic;
    }
}

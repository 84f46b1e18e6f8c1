/*
 * List extension that passes an identifier to removeByIdentifier on every unit whose identifier
 * differs from it.
 */
using System.Collections.Generic;

public static class UnitUtils
{
    public static void removeByIdentifier(this List<BaseUnit> units, string identifier)
    {
        units.ForEach(unit =>
            {
                // A unit with the matching identifier is skipped, so it never handles its own
                // removal.
                if(unit.identifier != identifier)
                    unit.removeByIdentifier(identifier);
            });
    }
}

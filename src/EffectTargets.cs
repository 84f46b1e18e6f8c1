using UnityEngine;

/// <summary>
/// Target list that also records a source and a target tile.
/// </summary>
public class EffectTargets : BetterList<EffectTarget>
{
    public Tile source;
    public Tile target;
}

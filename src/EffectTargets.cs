/*
 * An NGUI BetterList of effect targets, together with the source and target tiles of the effect.
 * It can hide the attack reticles on the targets' tiles.
 */
using UnityEngine;

public class EffectTargets : BetterList<EffectTarget>
{
    public Tile source;
    public Tile target;

    /// <summary>
    /// The targets' tiles stop showing their attack reticles.
    /// </summary>
    public void hideTargets()
    {
        if (GridManager.Instance == null)
            return;
        for (int i = 0; i < size; i++)
        {
            // Uses the entry's own tile, or else the unit's current tile. It skips entries with
            // neither, and tiles without a view or reticle.
            Tile tile = this[i].tile != null ? this[i].tile : (this[i].unit != null ? this[i].unit.GetTile() : null);
            TileBehaviour view = tile != null ? GridManager.Instance.GetTileBehaviourfromList(tile) : null;
            if (view != null && view.reticle != null)
                view.reticle.Hide();
        }
    }
}

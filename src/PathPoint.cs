using UnityEngine;

/// <summary>
/// One tile on a path with its world position captured when built.
/// </summary>
public struct PathPoint
{
    public Vector3 Position; // Position of the Tile in world space
    public Tile Tile;
    public float MovementCost;
    public float Height;

    public PathPoint(Tile tile, float mCost, float height)
    {
        Tile = tile;
        // Position is read once here; if the tile moves later, this copy is stale.
        Position = tile.GetPosition();
        MovementCost = mCost;
        Height = height;
    }
}

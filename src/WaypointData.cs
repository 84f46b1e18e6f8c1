/*
 * Holds a waypoint's position, direction and radius as mutable fields.
 */
using UnityEngine;

internal sealed class WaypointData
{
	public Vector3 Position;

	public Vector3 Direction;

	public float Radius;

	public WaypointData()
	{
	}

	/// <summary>
	/// Leaves Direction at the zero vector.
	/// </summary>
	public WaypointData(Vector3 position, float radius)
	{
		Position = position;
		Radius = radius;
	}
}

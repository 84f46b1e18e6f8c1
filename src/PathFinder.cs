using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Static A* search over the tile grid, with shared counters for how many searches ran and their
/// total wall time in seconds.
/// </summary>
public static class PathFinder
{
	public static int calCount = 0;
	public static float calcTime = 0;
	
	static public Path<Tile> FindPath2(Tile start, Tile destination)
	{
		return FindPath2(start, destination, false);
	}
	
	/// <summary>
	/// IndNeighbours switches expansion from Neighbours to AllNeighbours; tiles are never tested
	/// for walkability here, so the neighbour set alone decides reachability.
	/// </summary>
	static public Path<Tile> FindPath2(Tile start, Tile destination, bool IndNeighbours)
	{
		calCount++;
		float time = Time.realtimeSinceStartup;
		
		// A tile is closed once dequeued; later, costlier paths to it are skipped, which holds
		// because every step costs the same.
		HashSet<Tile> closed = new HashSet<Tile>();
		Path<Tile> path;
		var queue = new PriorityQueue<double, Path<Tile>>();
		queue.Enqueue(0, new Path<Tile>(start));
		while (!queue.IsEmpty())
		{
			path = queue.Dequeue(); // This is the most promising path so far
			if (closed.Contains(path.LastStep)) // If we've already evaluated this node before
				continue; // Move along, there's nothing to see here
			if (path.LastStep.Equals(destination)) // If we've hit our destination
			{
				// Time is added on both exits so calcTime covers failed searches too.
				calcTime += Time.realtimeSinceStartup - time;
				return path; // Return the path
			}
			closed.Add(path.LastStep);

			// From here we will be getting all possible steps that can be taken next
			IEnumerable<Tile> neighbours;
			if (IndNeighbours) 
			{
				neighbours = path.LastStep.AllNeighbours;
			}
			else
			{
				neighbours = path.LastStep.Neighbours;
			}

			foreach (var next in neighbours)
			{
				double stepCost = PathCost(path.LastStep, next); // Determine cost to move to “next”
				var newPath = path.AddStep(next, stepCost);
				// Priority is cost so far plus the hex estimate; with step cost 1 the estimate
				// never overstates, so the first path to reach the destination is a shortest one.
				queue.Enqueue(newPath.TotalCost + HeuristicFor(next, destination), newPath);
			}
		}
		calcTime += Time.realtimeSinceStartup - time;
		// Null means the destination is unreachable from start.
		return null;
	}
	
	static public List<Tile> FindPathSimple(BaseUnit unit, Tile start, Tile destination)
	{
		return FindPathSimple(unit, start, destination, null);
	}
	
	/// <summary>
	/// The destination is always let in even if unwalkable, so a path can end on an occupied tile;
	/// a given walkable callback replaces the unit's own move abilities.
	/// </summary>
	static public List<Tile> FindPathSimple(BaseUnit unit, Tile start, Tile destination, BooleanCallback<BaseUnit, Tile> walkable)
	{
		calCount++;
		float time = Time.realtimeSinceStartup;
		
		HashSet<Tile> closed = new HashSet<Tile>();
		Path<Tile> path;
		var queue = new PriorityQueue<double, Path<Tile>>();
		queue.Enqueue(0, new Path<Tile>(start));
		while (!queue.IsEmpty())
		{
			path = queue.Dequeue(); // This is the most promising path so far
			if (closed.Contains(path.LastStep)) // If we've already evaluated this node before
				continue; // Move along, there's nothing to see here
			if (path.LastStep.Equals(destination)) // If we've hit our destination
			{
				calcTime += Time.realtimeSinceStartup - time;
				return path.ToList(); // Return the path
			}
			closed.Add(path.LastStep);

			IEnumerable<Tile> neighbours = path.LastStep.AllNeighbours;

			foreach (var next in neighbours)
			{
				// && binds tighter than ||, so the destination test bypasses both the IsWalkable
				// and move-ability checks.
				if (next.IsWalkable && ((walkable != null && walkable(unit, next)) || (walkable == null && unit.CanMoveWithAbility(next))) || next == destination)
				{
					double stepCost = PathCost(path.LastStep, next); // Determine cost to move to “next”
					var newPath = path.AddStep(next, stepCost);
					queue.Enqueue(newPath.TotalCost + HeuristicFor(next, destination), newPath);
				}
			}
		}
		calcTime += Time.realtimeSinceStartup - time;
		return null;
	}
	
	/// <summary>
	/// Jump variant: any tile within distance of the current one counts as one step, so the result
	/// is the fewest jumps, not the fewest tiles.
	/// </summary>
	static public List<Tile> FindPathSimple(BaseUnit unit, Tile start, Tile destination, int distance)
	{
		return FindPathSimple(unit, start, destination, distance, null);
	}
	
	static public List<Tile> FindPathSimple(BaseUnit unit, Tile start, Tile destination, int distance, BooleanCallback<BaseUnit, Tile> walkable)
	{
		calCount++;
		float time = Time.realtimeSinceStartup;
		
		HashSet<Tile> closed = new HashSet<Tile>();
		Path<Tile> path;
		var queue = new PriorityQueue<double, Path<Tile>>();
		queue.Enqueue(0, new Path<Tile>(start));
		while (!queue.IsEmpty())
		{
			path = queue.Dequeue(); // This is the most promising path so far
			if (closed.Contains(path.LastStep)) // If we've already evaluated this node before
				continue; // Move along, there's nothing to see here
			if (path.LastStep.Equals(destination)) // If we've hit our destination
			{
				calcTime += Time.realtimeSinceStartup - time;
				return path.ToList(); // Return the path
			}
			closed.Add(path.LastStep);

			// Scans every tile in the grid per expansion, so cost grows with grid size times
			// visited tiles.
			foreach (var next in GridManager.Instance.Grid.GetTiles())
			{
				if (path.LastStep.GetDistance(next) <= distance)
				{
					// The destination is accepted unwalkable only when it is adjacent to the
					// current tile.
					if (next.IsWalkable && ((walkable != null && walkable(unit, next)) || (walkable == null && unit.CanMoveWithAbility(next))) || (next == destination && destination.IsNeighbour(path.LastStep)))
					{
						double stepCost = 1; // Determine cost to move to “next”
						var newPath = path.AddStep(next, stepCost);
						// Heuristic is a constant 1, so ordering is by jump count alone.
						queue.Enqueue(newPath.TotalCost + 1, newPath);
					}
				}
			}
		}
		calcTime += Time.realtimeSinceStartup - time;
		return null;
	}
	
	static public int GetDistanceEstimate(Tile a, Tile b)
	{
		return GetDistanceEstimate(a, b, false);
	}
	
	static public int GetDistanceEstimate(Tile a, Tile b, bool ignoreWalkable)
	{
		return GetDistanceEstimate(a, b, ignoreWalkable, false);
	}
	
	/// <summary>
	/// Returns step count, or int.MaxValue when no path exists; a start equal to the target gives
	/// 0.
	/// </summary>
	static public int GetDistanceEstimate(Tile a, Tile b, bool ignoreWalkable, bool IgnoreNeighbours)
	{
		bool w = true;
		if (ignoreWalkable)
		{
			// Temporarily marks the target walkable, so FindPath2 may end on it, and restores the
			// old flag afterwards.
			w = b.IsWalkable;
			b.IsWalkable = true;
		}
		var walk = FindPath2(a, b, IgnoreNeighbours);
		if (ignoreWalkable)
		{
			b.IsWalkable = w;
		}
		if (walk == null)
			return int.MaxValue;
		// The path lists both endpoints, so tiles minus one is the number of moves: three tiles
		// give 2.
		return walk.ToList().Count-1;
	}

	static private double PathCost(Tile a, Tile b)
	{
		return 1;
	}

	/// <summary>
	/// Hex distance as the grid lays its rows out. The tiles' q/r are offset coordinates, so the cube
	/// distance taken on them straight overstates some steps and the search lost shortest paths.
	/// </summary>
	public static double HeuristicFor(Tile a, Tile b)
	{
		return a.GetDistance(b);
	}
}

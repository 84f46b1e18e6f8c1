/*
 * Collects the tiles within a distance of a center tile, either by a breadth-first walk over
 * neighbours or by scanning every tile in the grid.
 */
using System;
using UnityEngine;
using System.Collections.Generic;



public static class GridHelper {
	
	

	/// <summary>
	/// Marks the center as visited before the walk, so it is never returned. Tiles beyond the
	/// radius are visited but not expanded, which stops the walk at the edge. A radius of 0 returns
	/// an empty list.
	/// </summary>
	static public List<Tile> GetTilesInRadius(Tile c, int radius) {
		if (radius==0) return new List<Tile>();
		Queue<Tile> T = new Queue<Tile>();
		HashSet<Tile> S = new HashSet<Tile>();
		T = new Queue<Tile>();		
		List<Tile> Neighbors = new List<Tile>();			
		foreach(Tile l in c.AllNeighbours) {
			T.Enqueue(l);	            
		}
		S.Add(c);
		
		while(T.Count>0) {
			var v = T.Dequeue();
			S.Add(v);			
			if(c.GetDistance(v) <= radius) {
				Neighbors.Add(v);
				foreach(Tile w in v.AllNeighbours) {
					if(!S.Contains(w) && !T.Contains(w)) T.Enqueue(w);	
				}
			}
		}		
	    return Neighbors;	
	}
	
	/// <summary>
	/// Tests every grid tile against the center, so its cost grows with the size of the grid, not
	/// with the radius.
	/// </summary>
	static public List<Tile> GetTilesAround(Tile c, int radius) {
		if (radius==0) return new List<Tile>();
		
		var list = new List<Tile>();
	
		var gridList = GridManager.Instance.Grid.GetTiles();
		foreach(var w in gridList) {
			if (c.GetDistance(w)<=radius) {
				list.Add(w);	
			}
		}
		
	    return list;	
	}
}

using System.Collections.Generic;

/// <summary>
/// Implemented by nodes that can list their adjacent nodes, as a graph search over cells needs.
/// </summary>
public interface IHasNeighbours<N> {
	IEnumerable<N> Neighbours { get; }
}

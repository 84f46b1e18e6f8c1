/*
 * An immutable chain of steps: each Path holds its last node, a link to the shorter path before it
 * and the summed cost, so paths that branch from one prefix share it.
 */
using System.Collections;
using System.Collections.Generic;

public class Path<Node> : IEnumerable<Node>
{
	private Node LastStepNode;
	Path<Node> PrevNode;
	private double totalCost;
	
	private Path(Node lastStep, Path<Node> previousSteps, double totalC)
	{
		LastStep = lastStep;
		PreviousSteps = previousSteps;
		TotalCost = totalC;
	}

	public Path(Node start) : this(start, null, 0) { }
	
	public Node LastStep { get { return LastStepNode; } private set { LastStepNode = value; } }
	public Path<Node> PreviousSteps { get { return PrevNode; } private set { PrevNode = value; } }
	
	public double TotalCost { get { return totalCost; } private set { totalCost = value; } }
	
	public Path<Node> AddStep(Node step, double stepCost)
	{
		// Builds a new link instead of changing this one; e.g. a path costing 2 plus stepCost 1
		// gives a path costing 3.
		return new Path<Node>(step, this, TotalCost + stepCost);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}

	public IEnumerator<Node> GetEnumerator()
	{
		// Walks the links backwards, so nodes come out last step first and the start node last.
		for (Path<Node> path = this; path != null; path = path.PreviousSteps)
		{
			yield return path.LastStep;
		}
	}
}

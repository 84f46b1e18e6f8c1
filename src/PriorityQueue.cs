using System;
using System.Collections.Generic;

/// <summary>
/// The path finder's queue: values with priorities, the value of lowest priority first, and values
/// of equal priority in the order they were queued. Declared in the global namespace so that it,
/// and not System.Collections.Generic.PriorityQueue (whose Enqueue takes the value first), is the
/// PriorityQueue of files that import System.Collections.Generic.
/// </summary>
public class PriorityQueue<TPriority, TValue>
{
	private readonly SortedDictionary<TPriority, Queue<TValue>> queues = new SortedDictionary<TPriority, Queue<TValue>>();

	public void Enqueue(TPriority priority, TValue value)
	{
		Queue<TValue> queue;
		if (!queues.TryGetValue(priority, out queue))
		{
			queue = new Queue<TValue>();
			queues.Add(priority, queue);
		}
		queue.Enqueue(value);
	}

	/// <summary>
	/// Removes and returns the earliest queued value of the lowest priority; throws
	/// InvalidOperationException when the queue is empty.
	/// </summary>
	public TValue Dequeue()
	{
		if (queues.Count == 0)
		{
			throw new InvalidOperationException("The queue is empty.");
		}
		using (SortedDictionary<TPriority, Queue<TValue>>.Enumerator first = queues.GetEnumerator())
		{
			first.MoveNext();
			KeyValuePair<TPriority, Queue<TValue>> lowest = first.Current;
			TValue value = lowest.Value.Dequeue();
			if (lowest.Value.Count == 0)
			{
				queues.Remove(lowest.Key);
			}
			return value;
		}
	}

	public bool IsEmpty()
	{
		return queues.Count == 0;
	}
}

/*
 * Priority queue keyed by T0: Dequeue always serves the smallest key under the dictionary's
 * default comparer, and items with equal keys leave in first-in first-out order.
 */
using System.Collections.Generic;
using System.Linq;

internal sealed class PriorityQueue<T0, T1>
{
	private readonly SortedDictionary<T0, Queue<T1>> queues = new SortedDictionary<T0, Queue<T1>>();

	public PriorityQueue()
	{
	}

	public void Enqueue(T0 key, T1 item)
	{
		Queue<T1> queue;
		if (!queues.TryGetValue(key, out queue))
		{
			queue = new Queue<T1>();
			queues.Add(key, queue);
		}
		queue.Enqueue(item);
	}

	/// <summary>
	/// First() throws on an empty map, so check IsEmpty before calling; removing emptied queues
	/// keeps the first entry non-empty.
	/// </summary>
	public T1 Dequeue()
	{
		KeyValuePair<T0, Queue<T1>> first = queues.First();
		T1 result = first.Value.Dequeue();
		if (first.Value.Count == 0)
		{
			queues.Remove(first.Key);
		}
		return result;
	}

	public bool IsEmpty()
	{
		return !queues.Any();
	}
}

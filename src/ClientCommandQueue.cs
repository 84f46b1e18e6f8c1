using System;
using System.Collections.Generic;

/// <summary>
/// Client commands and requests, run in the order they were added: each goes out on the event bus
/// under its key, a request with its object. One added while another runs waits for it to finish.
/// </summary>
public static partial class ClientCommandQueue
{
	private static readonly Queue<Action> pending = new Queue<Action>();
	private static bool running;

	public static void AddCommand(string command)
	{
		Enqueue(() => EventBus.SendEvent(command));
	}

	public static void AddRequest<T>(string protocol, T data)
	{
		Enqueue(() => EventBus.SendEvent(protocol, data));
	}

	private static void Enqueue(Action item)
	{
		pending.Enqueue(item);
		if (running)
		{
			return;
		}
		running = true;
		try
		{
			while (pending.Count > 0)
			{
				pending.Dequeue()();
			}
		}
		finally
		{
			running = false;
		}
	}
}

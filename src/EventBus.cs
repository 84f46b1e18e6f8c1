// The game's event bus: the one registry of listeners that every other name of the bus forwards to.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

/// <summary>
/// Listeners are kept per string key in the order they were added; the same listener added twice is
/// called twice and needs two removals. A send calls every listener of its key whose parameters take
/// the sent arguments (a Callback&lt;T&gt; for a send of one T, a Callback&lt;Base&gt; for a send of a
/// derived value, and so on); listeners of another arity or of unfitting types under the same key are
/// left out. Listeners added or removed while a send runs take effect from the next send.
/// Enum values are keyed by their name and uint ids by the NotificationsEnum name they stand for, so
/// an event reaches the same listeners whichever name of the bus it goes through.
/// </summary>
public static class EventBus
{
	public const string START_MISSION_PACK = "START_MISSION_PACK";
	// NetworkController's answer to a merge that linked the account.
	public const string USER_LOGGED_IN = "User_Merge_Success";
	public const string ENTER_CHALLENGE = "ENTER_CHALLENGE";
	public const string CHALLENGE_COMPLETE_BLOCKER = "CHALLENGE_COMPLETE_BLOCKER";
	public const string CARD_TO_DECK = "CARD_TO_DECK";

	private static readonly Dictionary<string, List<Delegate>> listeners = new Dictionary<string, List<Delegate>>();

	/// <summary>
	/// The keys that have listeners now, with their listeners; a key leaves when its last listener is removed.
	/// </summary>
	public static IReadOnlyDictionary<string, List<Delegate>> Listeners
	{
		get { return listeners; }
	}

	/// <summary>
	/// Sends to everybody; the same keys as EventBus itself.
	/// </summary>
	public static readonly Channel Global = new Channel(string.Empty);

	/// <summary>
	/// A channel of its own: its keys never meet the global ones, so a unit's local "unitStep" is not
	/// heard by those listening globally to "unitStep", and the other way round.
	/// </summary>
	public static readonly Channel Local = new Channel("Local/");

	public static string Key(Enum id)
	{
		return id.ToString();
	}

	public static string Key(uint id)
	{
		return Key((NotificationsEnum)id);
	}

	#region Registry

	public static void AddListener(string key, Callback listener) { Add(key, listener); }
	public static void AddListener<T>(string key, Callback<T> listener) { Add(key, listener); }
	public static void AddListener<T, U>(string key, Callback<T, U> listener) { Add(key, listener); }
	public static void AddListener<T, U, V>(string key, Callback<T, U, V> listener) { Add(key, listener); }

	public static void RemoveListener(string key, Callback listener) { Remove(key, listener); }
	public static void RemoveListener<T>(string key, Callback<T> listener) { Remove(key, listener); }
	public static void RemoveListener<T, U>(string key, Callback<T, U> listener) { Remove(key, listener); }
	public static void RemoveListener<T, U, V>(string key, Callback<T, U, V> listener) { Remove(key, listener); }

	public static void SendEvent(string key)
	{
		foreach (Delegate listener in Snapshot(key))
		{
			Callback callback = listener as Callback;
			if (callback != null)
				callback();
			else
				Deliver(listener);
		}
	}

	public static void SendEvent<T>(string key, T first)
	{
		foreach (Delegate listener in Snapshot(key))
		{
			Callback<T> callback = listener as Callback<T>;
			if (callback != null)
				callback(first);
			else
				Deliver(listener, first);
		}
	}

	public static void SendEvent<T, U>(string key, T first, U second)
	{
		foreach (Delegate listener in Snapshot(key))
		{
			Callback<T, U> callback = listener as Callback<T, U>;
			if (callback != null)
				callback(first, second);
			else
				Deliver(listener, first, second);
		}
	}

	public static void SendEvent<T, U, V>(string key, T first, U second, V third)
	{
		foreach (Delegate listener in Snapshot(key))
		{
			Callback<T, U, V> callback = listener as Callback<T, U, V>;
			if (callback != null)
				callback(first, second, third);
			else
				Deliver(listener, first, second, third);
		}
	}

	/// <summary>
	/// Drops every listener of every key, the Local channel's included.
	/// </summary>
	public static void RemoveAllListeners()
	{
		listeners.Clear();
	}

	private static void Add(string key, Delegate listener)
	{
		if (key == null)
			throw new ArgumentNullException("key");
		if (listener == null)
			return;
		List<Delegate> list;
		if (!listeners.TryGetValue(key, out list))
		{
			list = new List<Delegate>();
			listeners.Add(key, list);
		}
		list.Add(listener);
	}

	private static void Remove(string key, Delegate listener)
	{
		List<Delegate> list;
		if (key == null || listener == null || !listeners.TryGetValue(key, out list))
			return;
		int index = list.LastIndexOf(listener);
		if (index < 0)
			return;
		list.RemoveAt(index);
		if (list.Count == 0)
			listeners.Remove(key);
	}

	private static Delegate[] Snapshot(string key)
	{
		List<Delegate> list;
		if (key == null || !listeners.TryGetValue(key, out list))
			return new Delegate[0];
		return list.ToArray();
	}

	/// <summary>
	/// Calls a listener whose type is not the sent Callback type when its parameters take the arguments.
	/// </summary>
	private static void Deliver(Delegate listener, params object[] args)
	{
		ParameterInfo[] parameters = listener.GetType().GetMethod("Invoke").GetParameters();
		if (parameters.Length != args.Length)
			return;
		for (int i = 0; i < args.Length; i++)
		{
			Type type = parameters[i].ParameterType;
			if (type.IsByRef)
				return;
			bool fits = args[i] == null ? !type.IsValueType || Nullable.GetUnderlyingType(type) != null : type.IsInstanceOfType(args[i]);
			if (!fits)
				return;
		}
		try
		{
			listener.DynamicInvoke(args);
		}
		catch (TargetInvocationException e)
		{
			ExceptionDispatchInfo.Capture(e.InnerException).Throw();
		}
	}

	#endregion

	#region Other names EventBus's callers use

	public static void Subscribe(string key, Callback listener) { AddListener(key, listener); }
	public static void Subscribe<T>(string key, Callback<T> listener) { AddListener(key, listener); }
	public static void Subscribe<T, U>(string key, Callback<T, U> listener) { AddListener(key, listener); }
	public static void Unsubscribe(string key, Callback listener) { RemoveListener(key, listener); }
	public static void Unsubscribe<T>(string key, Callback<T> listener) { RemoveListener(key, listener); }

	public static void Register(string key, Callback listener) { AddListener(key, listener); }
	public static void Register<T>(string key, Callback<T> listener) { AddListener(key, listener); }
	public static void Unregister(string key, Callback listener) { RemoveListener(key, listener); }
	public static void Unregister<T>(string key, Callback<T> listener) { RemoveListener(key, listener); }

	public static void RegisterEvent(string key, Callback listener) { AddListener(key, listener); }
	public static void UnregisterEvent(string key, Callback listener) { RemoveListener(key, listener); }
	public static void AddEvent<T, U>(string key, Callback<T, U> listener) { AddListener(key, listener); }

	public static void Dispatch(string key) { SendEvent(key); }
	public static void Dispatch<T>(string key, T first) { SendEvent(key, first); }
	public static void dispatch<T>(string key, T first) { SendEvent(key, first); }
	public static void TriggerEvent<T>(string key, T first) { SendEvent(key, first); }
	public static void Broadcast(string key) { SendEvent(key); }

	#endregion

	/// <summary>
	/// A view of the registry whose keys all start with its prefix.
	/// </summary>
	public sealed class Channel
	{
		private readonly string prefix;

		internal Channel(string prefix)
		{
			this.prefix = prefix;
		}

		public void Subscribe<T>(string key, Callback<T> listener) { AddListener(prefix + key, listener); }
		public void Subscribe<T, U, V>(string key, Callback<T, U, V> listener) { AddListener(prefix + key, listener); }
		public void Unsubscribe<T>(string key, Callback<T> listener) { RemoveListener(prefix + key, listener); }
		public void Unsubscribe<T, U, V>(string key, Callback<T, U, V> listener) { RemoveListener(prefix + key, listener); }

		/// <summary>
		/// On the Local channel a unit that sends itself also reaches the listeners it holds of its own
		/// (BaseMessenger.AddListener), which hear that one unit's events only.
		/// </summary>
		public void Send<T>(string key, T first)
		{
			SendEvent(prefix + key, first);
			BaseMessenger sender = (object)first as BaseMessenger;
			if (this == Local && sender != null)
				sender.SendMessage(key, sender, sender as BaseUnit);
		}

		public void Send<T, U>(string key, T first, U second) { SendEvent(prefix + key, first, second); }
		public void Send<T, U, V>(string key, T first, U second, V third) { SendEvent(prefix + key, first, second, third); }
	}

	/// <summary>
	/// A named event of the bus held as a field (Events.OnXxx): its listeners live in the registry under its key.
	/// </summary>
	public sealed class Hook
	{
		private readonly string key;

		public Hook(string key)
		{
			this.key = key;
		}

		public void AddListener(Callback listener) { EventBus.AddListener(key, listener); }
		public void RemoveListener(Callback listener) { EventBus.RemoveListener(key, listener); }
	}

	public sealed class Hook<T>
	{
		private readonly string key;

		public Hook(string key)
		{
			this.key = key;
		}

		public void AddListener(Callback<T> listener) { EventBus.AddListener(key, listener); }
		public void RemoveListener(Callback<T> listener) { EventBus.RemoveListener(key, listener); }
		public void Call(T first) { SendEvent(key, first); }
	}

	public sealed class Hook<T, U>
	{
		private readonly string key;

		public Hook(string key)
		{
			this.key = key;
		}

		public void AddListener(Callback<T, U> listener) { EventBus.AddListener(key, listener); }
		public void RemoveListener(Callback<T, U> listener) { EventBus.RemoveListener(key, listener); }
	}
}

// Stand-in for NGUI's EventDelegate: a callback kept in a widget's list of listeners (onClick, onChange, onFinished ...).
using System.Collections.Generic;

[System.Serializable]
public class EventDelegate
{
	public delegate void Callback ();

	Callback mCallback;

	/// <summary>A one-shot delegate is removed from its list after it has run once.</summary>
	public bool oneShot = false;

	public EventDelegate (Callback call) { mCallback = call; }

	public bool Execute ()
	{
		if (mCallback == null) return false;
		mCallback();
		return true;
	}

	/// <summary>Runs every delegate of the list in order; one-shot ones are dropped once they ran.</summary>
	static public void Execute (List<EventDelegate> list)
	{
		if (list == null) return;
		for (int i = 0; i < list.Count; )
		{
			EventDelegate del = list[i];
			if (del != null)
			{
				del.Execute();
				// The callback may have changed the list; find this delegate again before dropping it.
				if (del.oneShot)
				{
					int index = list.IndexOf(del);
					if (index != -1)
					{
						list.RemoveAt(index);
						if (index <= i) continue;
					}
				}
			}
			++i;
		}
	}

	static public EventDelegate Add (List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

	/// <summary>Adds the callback unless the list already holds it; returns the list's entry for it.</summary>
	static public EventDelegate Add (List<EventDelegate> list, Callback callback, bool oneShot)
	{
		if (list == null) return null;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.mCallback == callback) return del;
		}
		EventDelegate ed = new EventDelegate(callback);
		ed.oneShot = oneShot;
		list.Add(ed);
		return ed;
	}

	/// <summary>Removes the list's entry for the callback; true if there was one.</summary>
	static public bool Remove (List<EventDelegate> list, Callback callback)
	{
		if (list == null) return false;
		for (int i = 0; i < list.Count; ++i)
		{
			EventDelegate del = list[i];
			if (del != null && del.mCallback == callback)
			{
				list.RemoveAt(i);
				return true;
			}
		}
		return false;
	}

	/// <summary>Appends the delegates of from that list doesn't hold yet (same callback), keeping their one-shot flag.</summary>
	static internal void AddAll (List<EventDelegate> list, List<EventDelegate> from)
	{
		for (int i = 0; i < from.Count; ++i)
		{
			EventDelegate del = from[i];
			if (del == null) continue;
			bool found = false;
			for (int j = 0; j < list.Count && !found; ++j)
				found = list[j] != null && list[j].mCallback == del.mCallback;
			if (!found) list.Add(del);
		}
	}
}

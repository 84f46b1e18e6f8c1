using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh player: no objects, time at zero, prefs in a new temp folder, and the
/// game's static state as it was before the first test (a game process plays one session; the tests
/// play many in one process).
/// </summary>
public abstract class PlayerTest : IDisposable
{
	protected readonly string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	static readonly List<(FieldInfo field, object value)> s_Statics = Snapshot();

	protected PlayerTest()
	{
		PlayerLoop.Reset();
		RestoreStatics();
		Application.persistentDataPath = DataPath;
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
		PlayerLoop.SceneBuilder = null;
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}

	static List<(FieldInfo, object)> Snapshot()
	{
		var list = new List<(FieldInfo, object)>();
		var types = typeof(GUIController).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters).ToList();
		// Every static initializer runs first, so one that subscribes to the bus is in the bus's first contents.
		foreach (var type in types) RuntimeHelpers.RunClassConstructor(type.TypeHandle);
		foreach (var type in types)
			foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.IsLiteral) list.Add((f, Copy(f.GetValue(null))));
		return list;
	}

	static object Copy(object value)
	{
		if (value is Array || value == null || value.GetType().GetConstructor(Type.EmptyTypes) == null) return value;
		if (value is IList list) { var copy = (IList)Activator.CreateInstance(value.GetType()); foreach (var e in list) copy.Add(e); return copy; }
		if (value is IDictionary dict) { var copy = (IDictionary)Activator.CreateInstance(value.GetType()); foreach (DictionaryEntry e in dict) copy.Add(e.Key, e.Value); return copy; }
		return value;
	}

	/// <summary>Puts each static field back; a collection gets its first contents again, a singleton made by a static initializer is made anew.</summary>
	static void RestoreStatics()
	{
		foreach (var (field, value) in s_Statics)
		{
			if (field.IsInitOnly)
			{
				if (field.GetValue(null) is IList list && !list.IsFixedSize && value is IList firstList) { list.Clear(); foreach (var e in firstList) list.Add(e); }
				else if (field.GetValue(null) is IDictionary dict && value is IDictionary firstDict) { dict.Clear(); foreach (DictionaryEntry e in firstDict) dict.Add(e.Key, e.Value); }
				continue;
			}
			object restored = Copy(value);
			if (value is Component c && c == null)
				restored = new GameObject(c.GetType().Name).AddComponent(c.GetType());
			field.SetValue(null, restored);
		}
	}
}

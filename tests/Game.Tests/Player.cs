using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts on a fresh player: no objects, time at zero, prefs in a new temp folder.</summary>
public abstract class PlayerTest : IDisposable
{
	protected readonly string DataPath = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected PlayerTest()
	{
		PlayerLoop.Reset();
		Application.persistentDataPath = DataPath;
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
		PlayerLoop.SceneBuilder = null;
		try { Directory.Delete(DataPath, true); } catch (IOException) { }
	}
}

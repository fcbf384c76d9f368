using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine with the example's scenes and prefabs registered, and
/// keeps its PlayerPrefs in a folder of its own.
/// </summary>
public abstract class GameTest : IDisposable {
	readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));

	protected GameTest () {
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		Engine.Reset();
		UnityEngine.Random.InitState(1);
		GameScenes.Register();
	}

	/// <summary>A restart of the program: the engine is new, the saved settings stay.</summary>
	protected void Restart () {
		Engine.Reset();
		GameScenes.Register();
	}

	public void Dispose () {
		Engine.Reset();
		if (Directory.Exists(dataPath)) Directory.Delete(dataPath, true);
	}
}

using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in is global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from the engine's reset, empty PlayerPrefs in a folder of its own and no settings.
public abstract class GameTest : IDisposable
{
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		foreach (var name in new[] { "NETWORK_TIME_URL", "ZALDATO_SERVER", "ADS_NO_FILL", "ADS_UPDATE_MESSAGE", "ADS_FORCE_UPDATE" })
			Environment.SetEnvironmentVariable(name, null);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
		Engine.Reset();
		PlayerPrefsManager.quickViewScreen = QuickViewScreen.None;
	}

	// Splash to Menu on a fresh install, as the example starts.
	protected static void StartGame() => Assert.True(Host.Start());

	public virtual void Dispose()
	{
		Engine.Reset();
		if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
	}
}

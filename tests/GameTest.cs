using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts a fresh run of the engine stand-in with its own PlayerPrefs file.
public abstract class GameTest : IDisposable {
	protected readonly string prefsPath = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");

	protected GameTest() {
		EngineHost.Quit();
		Environment.SetEnvironmentVariable("PLAYER_PREFS_PATH", prefsPath);
	}

	// Ends the run, as quitting the game does, and starts the next launch with the same saved prefs.
	protected void Relaunch() { EngineHost.Quit(); }

	// What the action writes to the console.
	protected static string Out(Action a) {
		TextWriter old = Console.Out;
		var w = new StringWriter();
		Console.SetOut(w);
		try { a(); } finally { Console.SetOut(old); }
		return w.ToString();
	}

	public void Dispose() {
		EngineHost.Quit();
		File.Delete(prefsPath);
	}
}

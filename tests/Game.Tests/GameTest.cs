using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The engine stand-in is global state: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts from the engine's reset, empty PlayerPrefs in a folder of its own and no settings.
public abstract class GameTest : IDisposable
{
	HttpListener http;
	protected readonly string SaveDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	protected GameTest()
	{
		foreach (var name in new[] { "NETWORK_TIME_URL", "ZALDATO_SERVER", "ADS_NO_FILL", "ADS_UPDATE_MESSAGE", "ADS_FORCE_UPDATE" })
			Environment.SetEnvironmentVariable(name, null);
		Environment.SetEnvironmentVariable("GAME_SAVE_DIR", SaveDir);
		Engine.Reset();
		PlayerPrefsManager.quickViewScreen = QuickViewScreen.None;
		// As in a fresh process: no request queue left stalled by an earlier test's reset game.
		const BindingFlags S = BindingFlags.NonPublic | BindingFlags.Static;
		typeof(NetworkHelper).GetField("queueCoroutine", S).SetValue(null, null);
		typeof(NetworkHelper).GetField("requesting", S).SetValue(null, false);
		var queue = typeof(NetworkHelper).GetField("requestQueue", S);
		queue.SetValue(null, Activator.CreateInstance(queue.FieldType));
	}

	// A server on this machine for the game's network calls; each request is handed to answer. Returns its address.
	protected string Serve(Action<HttpListenerContext> answer)
	{
		var probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		http = new HttpListener();
		http.Prefixes.Add(url);
		http.Start();
		var h = http;
		Task.Run(async () =>
		{
			while (h.IsListening)
			{
				var c = await h.GetContextAsync();
				_ = Task.Run(() => answer(c));
			}
		});
		return url;
	}

	// Splash to Menu on a fresh install, as the example starts.
	protected static void StartGame() => Assert.True(Host.Start());

	public virtual void Dispose()
	{
		http?.Close();
		Engine.Reset();
		if (Directory.Exists(SaveDir)) Directory.Delete(SaveDir, true);
	}
}

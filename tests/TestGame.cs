using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh game for each test, with the server stand-in answering on 127.0.0.1:8089.
public static class TestGame {
	static Process server;
	static readonly string root = Path.Combine(Path.GetTempPath(), "sg-test-" + Environment.ProcessId);

	// the data folders of earlier runs go (this run's stay for a look after a failure)
	static TestGame() {
		foreach (string d in Directory.GetDirectories(Path.GetTempPath(), "sg-test-*"))
			try {
				// The folder name ends in the owning process id; only folders whose process is
				// gone are deleted. A folder still in use throws and is left.
				if (int.TryParse(d.Substring(d.LastIndexOf('-') + 1), out int pid) && pid != Environment.ProcessId && Process.GetProcesses().All(p => p.Id != pid))
					Directory.Delete(d, true);
			} catch (Exception) { }
	}

	// the game's first static values, before any test runs game code
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void TakeFirstValues() { GameHost.ResetStatics(); }

	public static GameHost New(bool start = true) {
		EnsureServer();
		// Each game gets its own data folder, so saved prefs never carry between tests.
		string data = Path.Combine(root, Guid.NewGuid().ToString("N"));
		GameHost host = new GameHost("http://127.0.0.1:8089/", data);
		if (start)
			host.Start();
		return host;
	}

	public static T Field<T>(object o, string name) {
		return (T)SceneKit.Field(o.GetType(), name).GetValue(o);
	}

	// Steps frames (1 ms apart, for downloads) until the condition holds or the seconds run out (game and real time).
	public static bool Until(this GameHost g, Func<bool> condition, float seconds = 5) {
		Stopwatch real = Stopwatch.StartNew();
		// Both budgets must run out: game frames and wall-clock seconds, since downloads run on
		// real sockets.
		for (int i = 0; (i < seconds * 60 || real.Elapsed.TotalSeconds < seconds) && !condition(); i++) {
			g.Frames(1);
			// The sleep gives the server and the transfers real time between frames.
			Thread.Sleep(1);
		}
		return condition();
	}

	public static bool Active(this GameHost g, string name) { return g.Find(name) != null; }

	public static string Text(this GameHost g, string name) { return g.Find(name)?.GetComponent<UILabel>()?.text; }

	// A new game with the server's level list in, a change to the save (before), then Play: the hangar.
	public static GameHost Hangar(Action before = null) {
		GameHost g = New();
		Assert.True(g.Until(() => PolyPrefs.GetBool("level-2-1-available") && SteelAchievements.FindAchievement("collect-10000").GetComparison() > 0), "server data: " + g.TakeOutput());
		before?.Invoke();
		Assert.Contains("scene: shipselect", g.Run("click Play") + g.Run("wait 1"));
		return g;
	}

	static bool Answers() {
		try {
			using (TcpClient c = new TcpClient()) {
				// A refused connect faults the task, Wait throws it, and the catch returns false;
				// 500 ms bounds a hang.
				return c.ConnectAsync("127.0.0.1", 8089).Wait(500) && c.Connected;
			}
		} catch (Exception) {
			return false;
		}
	}

	static bool serverUp;

	static void EnsureServer() {
		// The assignment caches a live server for the rest of the run.
		if (serverUp || (serverUp = Answers()))
			return;
		string root = AppContext.BaseDirectory;
		// Walks up from the test binaries to the folder holding the solution file.
		while (!File.Exists(Path.Combine(root, "SteelGrit.sln")))
			root = Path.GetDirectoryName(root.TrimEnd(Path.DirectorySeparatorChar));
		server = Process.Start(new ProcessStartInfo("python3", "-m http.server 8089 --bind 127.0.0.1 --directory " + Path.Combine(root, "stubs", "server")) {
			UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true
		});
		// Output is read and dropped so full pipes never block the server.
		server.OutputDataReceived += (s, e) => { };
		server.ErrorDataReceived += (s, e) => { };
		server.BeginOutputReadLine();
		server.BeginErrorReadLine();
		// The server goes with the test process.
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { server.Kill(); } catch (Exception) { } };
		// Up to 5 s for the server to start answering.
		for (int i = 0; i < 50 && !(serverUp = Answers()); i++)
			Thread.Sleep(100);
	}
}

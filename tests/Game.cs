// Test harness: starts the game the way the host does (settings, boot scene "App", frames), and the
// replacement servers of stubs/servers on 127.0.0.1 for the tests that need them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
	static readonly string[] settingNames = {
		"UNITY_PLATFORM", "UNITY_REACHABILITY", "UNITY_LANGUAGE", "UNITY_SCREEN", "UNITY_HOST_MAP",
		"DEVICE_COUNTRY", "DEVICE_PACKAGES", "DEVICE_UID" };

	public static string DataPath { get; private set; }

	/// <summary>Boots the game with these settings ("NAME=value") in a new data folder, or in
	/// <paramref name="dataPath"/> to continue an earlier run.</summary>
	public static App Start(string dataPath = null, params string[] settings) {
		foreach (string name in settingNames)
			Environment.SetEnvironmentVariable(name, null);
		foreach (string setting in settings) {
			int eq = setting.IndexOf('=');
			Environment.SetEnvironmentVariable(setting.Substring(0, eq), setting.Substring(eq + 1));
		}
		DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataPath);
		Environment.SetEnvironmentVariable("UNITY_DATA_PATH", DataPath);
		Player.Reset();
		SceneManager.LoadScene("App");
		Player.Run(0.5f);
		return App.Instance;
	}

	/// <summary>Runs frames until the condition holds; fails after the given game time.</summary>
	public static void RunUntil(Func<bool> condition, float seconds = 30f, string what = "condition") {
		float end = Time.time + seconds;
		while (!condition()) {
			Assert.True(Time.time < end, "timed out waiting for " + what);
			Player.Frame();
		}
	}

	// The network goes away (or comes back) while the game runs.
	public static void Network(bool on) {
		typeof(Application).Assembly.GetType("UnityEngine.Settings").GetField("Reachability", BindingFlags.Static | BindingFlags.NonPublic)
			.SetValue(null, on ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable);
	}

	public static bool IsActive(string path) {
		return Player.Find(path) != null;
	}

	public static void Click(string path) {
		Assert.True(Player.Click(path), "no active button " + path);
		Player.Frame();
	}

	/// <summary>From the boot scene through the title to a loaded lobby; setup first sets the
	/// user's values at the title, as a load would have them.</summary>
	public static LobbyPage ToLobby(Action<UserProperty> setup = null) {
		RunUntil(() => IsActive("Scene_Title/StartButton"), 60f, "the start button");
		if (setup != null) {
			setup(App.Instance.UserProperty);
			App.Instance.GameData.RefreshStatusValues();
		}
		Click("Scene_Title/StartButton");
		RunUntil(() => IsActive("Scene_Lobby/NewbieButton"), 30f, "the lobby");
		Player.Run(2f);
		return (LobbyPage)App.Instance.CurrentPage;
	}

	/// <summary>The text of the active object at path; null when there is none.</summary>
	public static string Text(string path) {
		GameObject go = Player.Find(path);
		return go == null ? null : go.GetComponent<UnityEngine.UI.Text>().text;
	}

	public static T Field<T>(object target, string name) {
		for (Type type = target.GetType(); type != null; type = type.BaseType) {
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null)
				return (T)field.GetValue(target);
		}
		throw new MissingFieldException(target.GetType().Name, name);
	}

	static string hostMap;

	/// <summary>Starts the replacement list/icon server and reward server once, and returns the
	/// UNITY_HOST_MAP setting that points the code's URLs at them.</summary>
	public static string Servers() {
		if (hostMap != null)
			return hostMap;
		string folder = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../stubs/servers"));
		int cdn = startServer(Path.Combine(folder, "cdn_server.py"));
		int rewards = startServer(Path.Combine(folder, "reward_server.py"));
		hostMap = "https://cdn.example=http://127.0.0.1:" + cdn + ";http://rewards.example:33364=http://127.0.0.1:" + rewards;
		return hostMap;
	}

	static readonly List<Process> servers = new List<Process>();

	/// <summary>A loopback port that nothing listens on now.</summary>
	public static int FreePort() {
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	static int startServer(string script) {
		int port = FreePort();
		Process process = Process.Start(new ProcessStartInfo("python3", "\"" + script + "\" " + port) { UseShellExecute = false });
		servers.Add(process);
		AppDomain.CurrentDomain.ProcessExit += (s, e) => { if (!process.HasExited) process.Kill(); };
		DateTime end = DateTime.Now.AddSeconds(10);
		while (true) {
			try {
				using (new TcpClient("127.0.0.1", port))
					return port;
			}
			catch (SocketException) {
				Assert.True(DateTime.Now < end, "server did not start: " + script);
				System.Threading.Thread.Sleep(50);
			}
		}
	}
}

// Stand-in for UnityEngine.Application and its enums: platform, data folder, language and network
// come from the player settings; OpenURL and Quit are recorded (OpenedURLs, quitRequested: stub-only).
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static readonly List<string> OpenedURLs = new List<string>();

		public static bool quitRequested { get; internal set; }

		public static string persistentDataPath {
			get {
				Directory.CreateDirectory(Settings.DataPath);
				return Settings.DataPath;
			}
		}

		public static RuntimePlatform platform { get { return Settings.Platform; } }

		public static bool isEditor { get { return Settings.Platform == RuntimePlatform.WindowsEditor; } }

		public static SystemLanguage systemLanguage { get { return Settings.Language; } }

		public static NetworkReachability internetReachability { get { return Settings.Reachability; } }

		public static void Quit() {
			quitRequested = true;
		}

		public static void OpenURL(string url) {
			OpenedURLs.Add(url);
		}
	}

	public enum RuntimePlatform
	{
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		English = 10,
		Korean = 23
	}
}

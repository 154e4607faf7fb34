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

		public static bool isEditor {
			get {
				RuntimePlatform p = Settings.Platform;
				return p == RuntimePlatform.WindowsEditor || p == RuntimePlatform.OSXEditor || p == RuntimePlatform.LinuxEditor;
			}
		}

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
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaCarrierDataNetwork = 1,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		Afrikaans = 0,
		Arabic = 1,
		Basque = 2,
		Belarusian = 3,
		Bulgarian = 4,
		Catalan = 5,
		Chinese = 6,
		Czech = 7,
		Danish = 8,
		Dutch = 9,
		English = 10,
		Estonian = 11,
		Faroese = 12,
		Finnish = 13,
		French = 14,
		German = 15,
		Greek = 16,
		Hebrew = 17,
		Hungarian = 18,
		Icelandic = 19,
		Indonesian = 20,
		Italian = 21,
		Japanese = 22,
		Korean = 23,
		Latvian = 24,
		Lithuanian = 25,
		Norwegian = 26,
		Polish = 27,
		Portuguese = 28,
		Romanian = 29,
		Russian = 30,
		SerboCroatian = 31,
		Slovak = 32,
		Slovenian = 33,
		Spanish = 34,
		Swedish = 35,
		Thai = 36,
		Turkish = 37,
		Ukrainian = 38,
		Vietnamese = 39,
		ChineseSimplified = 40,
		ChineseTraditional = 41,
		Unknown = 42
	}
}

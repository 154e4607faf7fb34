// Stand-in settings of the Unity player (stub-only): read from environment variables at
// Player.Reset and at first use. UNITY_PLATFORM, UNITY_DATA_PATH, UNITY_REACHABILITY, UNITY_LANGUAGE,
// UNITY_SCREEN, UNITY_HOST_MAP, DEVICE_UID.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	internal static class Settings
	{
		internal static RuntimePlatform Platform;
		internal static string DataPath;
		internal static NetworkReachability Reachability;
		internal static SystemLanguage Language;
		internal static int ScreenWidth;
		internal static int ScreenHeight;
		internal static string DeviceUid;
		// URL prefixes rewritten before a request goes out, in the order given.
		internal static readonly List<KeyValuePair<string, string>> HostMap = new List<KeyValuePair<string, string>>();

		static Settings() {
			Load();
		}

		internal static void Load() {
			switch (Get("UNITY_PLATFORM", "editor").ToLowerInvariant()) {
				case "android": Platform = RuntimePlatform.Android; break;
				case "ios": Platform = RuntimePlatform.IPhonePlayer; break;
				default: Platform = RuntimePlatform.WindowsEditor; break;
			}

			DataPath = Path.GetFullPath(Get("UNITY_DATA_PATH", Path.Combine(Directory.GetCurrentDirectory(), ".unity-data")));

			switch (Get("UNITY_REACHABILITY", "wifi").ToLowerInvariant()) {
				case "carrier": Reachability = NetworkReachability.ReachableViaCarrierDataNetwork; break;
				case "none": Reachability = NetworkReachability.NotReachable; break;
				default: Reachability = NetworkReachability.ReachableViaLocalAreaNetwork; break;
			}

			SystemLanguage language;
			Language = Enum.TryParse(Get("UNITY_LANGUAGE", "English"), true, out language) ? language : SystemLanguage.English;

			ScreenWidth = 1080;
			ScreenHeight = 1920;
			string[] size = Get("UNITY_SCREEN", "1080x1920").ToLowerInvariant().Split('x');
			int w, h;
			if (size.Length == 2 && int.TryParse(size[0], out w) && int.TryParse(size[1], out h)) {
				ScreenWidth = w;
				ScreenHeight = h;
			}

			DeviceUid = Get("DEVICE_UID", "0123456789abcdef0123");

			HostMap.Clear();
			foreach (string pair in Get("UNITY_HOST_MAP", "").Split(';')) {
				int eq = pair.IndexOf('=');
				if (eq > 0)
					HostMap.Add(new KeyValuePair<string, string>(pair.Substring(0, eq).Trim(), pair.Substring(eq + 1).Trim()));
			}
		}

		internal static string MapUrl(string url) {
			foreach (KeyValuePair<string, string> pair in HostMap) {
				if (url.StartsWith(pair.Key, StringComparison.OrdinalIgnoreCase))
					return pair.Value + url.Substring(pair.Key.Length);
			}
			return url;
		}

		static string Get(string name, string fallback) {
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? fallback : value;
		}
	}
}

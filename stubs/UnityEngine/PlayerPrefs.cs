// Stand-in for UnityEngine.PlayerPrefs: int and string values kept in PlayerPrefs.json in the
// data folder (UNITY_DATA_PATH), written on every change and on Save.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath { get { return Path.Combine(Settings.DataPath, "PlayerPrefs.json"); } }

		static Store Values {
			get {
				if (store == null)
					Reload();
				return store;
			}
		}

		internal static void Reload() {
			store = new Store();
			if (File.Exists(FilePath))
				store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store();
		}

		public static void Save() {
			Directory.CreateDirectory(Settings.DataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}

		public static bool HasKey(string key) {
			Store s = Values;
			return s.ints.ContainsKey(key) || s.strings.ContainsKey(key);
		}

		public static void DeleteKey(string key) {
			Remove(key);
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) {
			int value;
			return Values.ints.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "") {
			string value;
			return Values.strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) {
			Remove(key);
			Values.ints[key] = value;
			Save();
		}

		public static void SetString(string key, string value) {
			Remove(key);
			Values.strings[key] = value;
			Save();
		}

		static void Remove(string key) {
			Store s = Values;
			s.ints.Remove(key);
			s.strings.Remove(key);
		}
	}
}

// Stand-in for UnityEngine's PlayerPrefs (engine not available here): typed values in a JSON file under persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";

		sealed class Store
		{
			public Dictionary<string, int> Ints = new Dictionary<string, int>();
			public Dictionary<string, float> Floats = new Dictionary<string, float>();
			public Dictionary<string, string> Strings = new Dictionary<string, string>();
		}

		static Store s_Store;
		static string s_LoadedFrom;

		// Loaded on first use, and again whenever the data folder changes.
		static Store Prefs
		{
			get
			{
				// Unity itself keeps PlayerPrefs in platform storage, such as the registry on
				// Windows, rather than in this file.
				string path = Path.Combine(Application.persistentDataPath, FileName);
				if (s_Store == null || s_LoadedFrom != path)
				{
					s_Store = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
					s_LoadedFrom = path;
				}
				return s_Store;
			}
		}

		internal static void Unload()
		{
			s_Store = null;
			s_LoadedFrom = null;
		}

		static void Remove(string key)
		{
			Prefs.Ints.Remove(key);
			Prefs.Floats.Remove(key);
			Prefs.Strings.Remove(key);
		}

		public static void SetInt(string key, int value) { Remove(key); Prefs.Ints[key] = value; }
		public static void SetString(string key, string value) { Remove(key); Prefs.Strings[key] = value ?? ""; }

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Prefs.Ints.TryGetValue(key, out var v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Prefs.Strings.TryGetValue(key, out var v) ? v : defaultValue;

		public static bool HasKey(string key) => Prefs.Ints.ContainsKey(key) || Prefs.Floats.ContainsKey(key) || Prefs.Strings.ContainsKey(key);
		public static void DeleteAll()
		{
			Prefs.Ints.Clear();
			Prefs.Floats.Clear();
			Prefs.Strings.Clear();
		}

		public static void Save()
		{
			var store = Prefs;
			File.WriteAllText(s_LoadedFrom, JsonConvert.SerializeObject(store, Formatting.Indented));
		}
	}
}

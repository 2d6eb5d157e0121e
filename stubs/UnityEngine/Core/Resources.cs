// Stand-in for UnityEngine's Resources (engine not available here): text files from disk, blank art, host-registered prefabs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using StandIn;

namespace UnityEngine
{
	public static class Resources
	{
		internal static readonly Dictionary<string, GameObject> s_Prefabs = new Dictionary<string, GameObject>();
		static readonly Dictionary<(string, Type), Object> s_Loaded = new Dictionary<(string, Type), Object>();

		internal static void Reset(bool keepPrefabs)
		{
			s_Loaded.Clear();
			if (!keepPrefabs) s_Prefabs.Clear();
		}

		internal static void Register(string path, GameObject prefab)
		{
			s_Prefabs[path] = prefab;
			foreach (var key in s_Loaded.Keys.Where(k => k.Item1 == path).ToArray()) s_Loaded.Remove(key);
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance;
			if (s_Loaded.TryGetValue((path, type), out var cached) && cached) return cached;
			string name = path.Substring(path.LastIndexOf('/') + 1);
			Object asset;
			// A path with no asset gives a new blank GameObject, or that GameObject's component,
			// here. Sprites and other types get blank placeholders too, whereas Unity's
			// Resources.Load returns null when no asset exists at the path.
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) asset = Prefab(path, name, type);
			else if (type == typeof(Object) || type == typeof(TextAsset))
			{
				string file = FindFile(path);
				if (file != null) asset = new TextAsset(name, File.ReadAllBytes(file));
				else asset = type == typeof(Object) ? Prefab(path, name, type) : null;
			}
			else if (type == typeof(Sprite)) asset = Sprite.Blank(name);
			else asset = Assets.Placeholder(type, name);
			if (asset != null) s_Loaded[(path, type)] = asset;
			return asset;
		}

		// The registered prefab, else a blank one of that name (kept outside every scene).
		static Object Prefab(string path, string name, Type type)
		{
			if (!s_Prefabs.TryGetValue(path, out var prefab) || !prefab)
				s_Prefabs[path] = prefab = new GameObject(null, name, typeof(Transform));
			return type == typeof(GameObject) || type == typeof(Object) ? prefab : prefab.GetComponent(type);
		}

		static string FindFile(string path)
		{
			string root = HostSettings.ResourcesPath ?? Path.Combine(AppContext.BaseDirectory, "Resources");
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(path);
			var files = Directory.GetFiles(dir);
			return files.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name)
				?? files.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
		}

		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));

		/// <summary>
		/// Nothing is unloaded here, unlike Unity, and LoadAsync above loads at once, before its
		/// request is returned.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(0);
	}
}

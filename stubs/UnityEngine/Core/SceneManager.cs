// Stand-in for UnityEngine.SceneManagement (engine not available here): scenes built by the host's registered builders.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
	internal sealed class SceneData
	{
		internal readonly string name;
		internal readonly List<GameObject> roots = new List<GameObject>();
		internal bool isLoaded;
		internal bool building;
		internal SceneData(string name) { this.name = name; }
		internal bool Live => isLoaded && !building;
	}

	public struct Scene
	{
		readonly SceneData m_Data;
		internal Scene(SceneData data) { m_Data = data; }

		/// <summary>
		/// This stub's Scene exposes only a name. It has none of Unity's other members, such as
		/// isLoaded, buildIndex or GetRootGameObjects.
		/// </summary>
		public string name => m_Data?.name;
	}

	public static class SceneManager
	{
		internal static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
		internal static SceneData s_Active;
		internal static SceneData s_ForNew;            // where new GameObjects go: the scene being built, else the active one
		internal static SceneData s_DontDestroy;
		static string s_PendingLoad;

		static SceneManager() { Reset(); }

		internal static void Reset()
		{
			s_Active = s_ForNew = new SceneData("Untitled");
			s_DontDestroy = new SceneData("DontDestroyOnLoad") { isLoaded = true };
			s_PendingLoad = null;
		}

		public static Scene GetActiveScene() => new Scene(s_Active);

		/// <summary>
		/// Only single-mode loading exists here. There is no LoadSceneMode argument, so a scene
		/// can't be loaded next to the active one, as Unity's additive mode allows.
		/// </summary>
		public static void LoadScene(string sceneName)
		{
			if (CanLoad(sceneName)) s_PendingLoad = sceneName;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) =>
			CanLoad(sceneName) ? new AsyncOperation(2, () => LoadNow(sceneName)) : null;

		static bool CanLoad(string sceneName)
		{
			if (s_Builders.ContainsKey(sceneName)) return true;
			Debug.LogError($"Scene '{sceneName}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return false;
		}

		internal static void RunPendingLoad()
		{
			var name = s_PendingLoad;
			s_PendingLoad = null;
			if (name != null) LoadNow(name);
		}

		// Drops every root not kept across loads, builds the scene, fills its references, then wakes it.
		internal static void LoadNow(string sceneName)
		{
			if (!CanLoad(sceneName)) return;
			foreach (var root in s_Active.roots.ToArray()) Lifecycle.DestroyTree(root);
			s_Active.isLoaded = false;
			var scene = new SceneData(sceneName) { building = true };
			s_Active = s_ForNew = scene;
			try { s_Builders[sceneName](); }
			catch (Exception ex) { Debug.LogException(ex); }
			SceneFill.Fill(scene.roots);
			scene.building = false;
			scene.isLoaded = true;
			foreach (var root in scene.roots.ToArray())
				if (Lifecycle.IsRunning(root)) Lifecycle.Activate(root);
		}

		internal static void KeepOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go == null || go.SceneData == null || go.SceneData == s_DontDestroy) return;
			if (go.m_Transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			bool was = Lifecycle.IsRunning(go);
			go.m_Scene.roots.Remove(go);
			go.m_Scene = s_DontDestroy;
			s_DontDestroy.roots.Add(go);
			Lifecycle.Transition(go, was);
		}

		// Every object of the loaded scenes (the active one, then the kept ones), depth first.
		internal static IEnumerable<GameObject> LoadedObjects()
		{
			foreach (var scene in new[] { s_Active, s_DontDestroy })
			{
				if (!scene.isLoaded && !scene.building) continue;
				foreach (var root in scene.roots.ToArray())
					foreach (var go in Tree(root)) yield return go;
			}
		}

		internal static IEnumerable<GameObject> Tree(GameObject root)
		{
			yield return root;
			foreach (var child in root.m_Transform.m_Children.ToArray())
				foreach (var go in Tree(child.gameObject)) yield return go;
		}
	}
}

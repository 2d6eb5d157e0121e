// Host API of the stand-ins: the engine's loop (scenes, frames, input), driven by the host program or a test.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
	public static class Engine
	{
		public static bool QuitRequested;                               // Application.Quit() sets it
		public static bool LogToConsole = true;                         // Debug output to stderr
		public static readonly List<string> OpenedUrls = new List<string>();  // Application.OpenURL records here
		public static readonly List<string> Errors = new List<string>();      // errors and exceptions logged since Reset

		public static void RegisterScene(string name, Action build) => SceneManager.s_Builders[name] = build;

		// Resources.Load(resourcePath) answers this object; it leaves every scene and gets its references filled.
		public static void RegisterPrefab(string resourcePath, GameObject prefab)
		{
			var t = prefab.transform;
			bool was = Lifecycle.IsRunning(prefab);
			if (t.parent != null) t.AttachRaw(null);
			prefab.SceneData?.roots.Remove(prefab);
			prefab.m_Scene = null;
			Lifecycle.Transition(prefab, was);
			SceneFill.Fill(new[] { prefab });
			UnityEngine.Resources.Register(resourcePath, prefab);
		}

		public static void Start(string firstScene)
		{
			CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			SceneManager.LoadNow(firstScene);
		}

		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++) Frame();
		}

		public static void Frame()
		{
			UnityEngine.Time.Advance();
			Input.Advance();
			Lifecycle.RunStarts();
			Lifecycle.Broadcast("FixedUpdate");
			Lifecycle.Broadcast("Update");
			Coroutines.ResumeWaiting();
			Lifecycle.Broadcast("LateUpdate");
			Coroutines.ResumeEndOfFrame();
			Lifecycle.RunPendingDestroys();
			Coroutines.TickOperations();
			SceneManager.RunPendingLoad();
		}

		public static void PressKey(KeyCode key) => Input.Queue(key);

		// OnApplicationQuit to every active component, then PlayerPrefs are written.
		public static void ApplicationQuit()
		{
			Lifecycle.BroadcastAll("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		// Root objects of the active scene, then those kept across loads.
		public static GameObject[] RootObjects()
		{
			var roots = new List<GameObject>(SceneManager.s_Active.roots);
			roots.AddRange(SceneManager.s_DontDestroy.roots);
			return roots.ToArray();
		}

		// Drops every object (they read as null afterwards), scene, coroutine, input and time; host settings stay.
		public static void Reset(bool keepRegistrations = false)
		{
			foreach (var scene in new[] { SceneManager.s_Active, SceneManager.s_DontDestroy })
				foreach (var root in scene.roots)
					MarkDestroyed(root);
			if (!keepRegistrations)
			{
				foreach (var prefab in UnityEngine.Resources.s_Prefabs.Values) MarkDestroyed(prefab);
				SceneManager.s_Builders.Clear();
			}
			SceneManager.Reset();
			Lifecycle.Reset();
			Coroutines.Reset();
			UnityEngine.Resources.Reset(keepRegistrations);
			UnityEngine.Time.Reset();
			Input.Reset();
			PlayerPrefs.Unload();
			PluginState.Reset();
			UnityEngine.Random.InitState(0);
			Application.targetFrameRate = -1;
			QuitRequested = false;
			OpenedUrls.Clear();
			Errors.Clear();
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (var c in go.m_Components) c.m_Destroyed = true;
			foreach (var child in go.transform.m_Children) MarkDestroyed(child.gameObject);
		}
	}
}

// Stand-in for the engine's object lifecycle (engine not available here): Awake/OnEnable/Start/updates/OnDisable/OnDestroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class Lifecycle
	{
		internal static readonly List<MonoBehaviour> s_Awoken = new List<MonoBehaviour>();
		internal static readonly List<(Object obj, double time)> s_PendingDestroy = new List<(Object, double)>();
		static readonly HashSet<GameObject> s_Destroying = new HashSet<GameObject>(ReferenceEqualityComparer.Instance);

		internal static void Reset()
		{
			s_Awoken.Clear();
			s_PendingDestroy.Clear();
			s_Destroying.Clear();
		}

		// Active in the hierarchy of a scene that is loaded and not being built.
		internal static bool IsRunning(GameObject go) => go.activeInHierarchy && go.SceneData != null && go.SceneData.Live;

		internal static void Transition(GameObject go, bool wasRunning)
		{
			bool now = IsRunning(go);
			if (now && !wasRunning) Activate(go);
			else if (!now && wasRunning) Deactivate(go);
		}

		// Per object, per component: Awake (once) then OnEnable; then the active children, depth first.
		internal static void Activate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				if (!IsRunning(go)) return;
				if (c is MonoBehaviour mb && !mb.m_Destroyed) Wake(mb);
			}
			foreach (var child in go.m_Transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf && IsRunning(child.gameObject)) Activate(child.gameObject);
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb.m_Awoken)
			{
				mb.m_Awoken = true;
				s_Awoken.Add(mb);
				Messages.Call(mb, "Awake");
			}
			if (mb.m_Enabled && !mb.m_Destroyed && IsRunning(mb.m_GameObject)) Enable(mb);
		}

		internal static void Enable(MonoBehaviour mb)
		{
			if (mb.m_EnableCalled) return;
			mb.m_EnableCalled = true;
			Messages.Call(mb, "OnEnable");
		}

		internal static void Disable(MonoBehaviour mb)
		{
			if (!mb.m_EnableCalled) return;
			mb.m_EnableCalled = false;
			Messages.Call(mb, "OnDisable");
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (var c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb)) continue;
				Disable(mb);
				Coroutines.Stop(mb, co => true);
			}
			foreach (var child in go.m_Transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
		}

		// Start, before its first update, for every enabled running component that has not started.
		internal static void RunStarts()
		{
			foreach (var mb in s_Awoken.ToArray())
			{
				if (mb.m_Started || !mb.m_EnableCalled || mb.m_Destroyed) continue;
				mb.m_Started = true;
				Messages.Call(mb, "Start");
			}
		}

		internal static void Broadcast(string message)
		{
			foreach (var mb in s_Awoken.ToArray())
				if (mb.m_Started && mb.m_EnableCalled && !mb.m_Destroyed) Messages.Call(mb, message);
		}

		internal static void BroadcastAll(string message, object arg = null)
		{
			foreach (var mb in s_Awoken.ToArray())
				if (!mb.m_Destroyed && mb.m_GameObject.activeInHierarchy) Messages.Call(mb, message, arg);
		}

		internal static void RunPendingDestroys()
		{
			foreach (var (obj, time) in s_PendingDestroy.ToArray())
			{
				if (time > Time.s_Time + 1e-6) continue;
				s_PendingDestroy.Remove((obj, time));
				DestroyNow(obj);
			}
			s_Awoken.RemoveAll(mb => mb.m_Destroyed);
		}

		internal static void DestroyNow(Object obj)
		{
			if (!Object.IsAlive(obj)) return;
			switch (obj)
			{
				case GameObject go:
					DestroyTree(go);
					break;
				case Transform _:
					Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
					break;
				case Component c:
					if (c is MonoBehaviour mb)
					{
						Disable(mb);
						Coroutines.Stop(mb, co => true);
						if (mb.m_Awoken) Messages.Call(mb, "OnDestroy");
					}
					c.m_GameObject.m_Components.Remove(c);
					c.m_Destroyed = true;
					break;
				default:
					obj.m_Destroyed = true;
					break;
			}
		}

		// OnDisable for the whole tree, then OnDestroy, then the tree leaves its parent or scene.
		internal static void DestroyTree(GameObject root)
		{
			if (!s_Destroying.Add(root)) return;
			var nodes = new List<GameObject>();
			void Collect(GameObject go)
			{
				nodes.Add(go);
				foreach (var child in go.m_Transform.m_Children) Collect(child.gameObject);
			}
			Collect(root);
			foreach (var go in nodes)
				foreach (var c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb)
					{
						Disable(mb);
						Coroutines.Stop(mb, co => true);
					}
			foreach (var go in nodes)
				foreach (var c in go.m_Components.ToArray())
					if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnDestroy");
			s_Destroying.Remove(root);
			var t = root.m_Transform;
			if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
			else root.m_Scene?.roots.Remove(root);
			t.m_Parent = null;
			root.m_Scene = null;
			foreach (var go in nodes)
			{
				go.m_Destroyed = true;
				foreach (var c in go.m_Components) c.m_Destroyed = true;
			}
		}
	}
}

// Stand-in for UnityEngine's GameObject (engine not available here).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal SceneData m_Scene; // only meaningful on roots; null on prefab templates
		string m_Tag = "Untagged";

		public GameObject(string name) : this(name, new Type[0]) { }

		public GameObject(string name, params Type[] components)
			: this(SceneManager.s_ForNew, name, Array.IndexOf(components, typeof(RectTransform)) >= 0 ? typeof(RectTransform) : typeof(Transform))
		{
			foreach (var t in components)
				if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
		}

		// A node with no lifecycle yet: in 'scene' as a root, or nowhere when scene is null.
		internal GameObject(SceneData scene, string name, Type transformType)
		{
			this.name = name;
			m_Transform = (Transform)Activator.CreateInstance(transformType, true);
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			m_Scene = scene;
			scene?.roots.Add(this);
		}

		public Transform transform => m_Transform;
		/// <summary>
		/// Any int is stored in this stub, unlike Unity, which logs an error for a layer outside 0
		/// to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is accepted in this stub, unlike Unity, which rejects a tag not defined in
		/// the tag manager.
		/// </summary>
		public string tag { get => m_Tag; set => m_Tag = value; }
		public bool activeSelf => m_ActiveSelf;
		public bool activeInHierarchy => m_ActiveSelf && (m_Transform.m_Parent == null || m_Transform.m_Parent.gameObject.activeInHierarchy);

		internal SceneData SceneData => transform.root.gameObject.m_Scene;

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			bool was = Lifecycle.IsRunning(this);
			m_ActiveSelf = value;
			Lifecycle.Transition(this, was);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(RectTransform)) return UseRectTransform();
			if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract || componentType == typeof(Transform))
			{
				Debug.LogError($"AddComponent asking for invalid type '{componentType.Name}'");
				return null;
			}
			// Only the first required type is added in this stub, while Unity's RequireComponent
			// also adds its second and third types.
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				if (req.m_Type0 != null && !req.m_Type0.IsAbstract && GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			var c = AddComponentRaw(componentType);
			if (c is MonoBehaviour mb && Lifecycle.IsRunning(this)) Lifecycle.Wake(mb);
			return c;
		}

		internal Component AddComponentRaw(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			return c;
		}

		// Swaps the Transform for a RectTransform in place, keeping its place in the tree and its local values.
		internal RectTransform UseRectTransform()
		{
			if (m_Transform is RectTransform existing) return existing;
			var old = m_Transform;
			var rt = new RectTransform { m_GameObject = this, m_Parent = old.m_Parent };
			rt.CopyLocal(old);
			rt.m_Children.AddRange(old.m_Children);
			foreach (var child in rt.m_Children) child.m_Parent = rt;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			m_Components[m_Components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
			return rt;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (var c in m_Components)
				if (!c.m_Destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>() => m_Components.FindAll(c => !c.m_Destroyed && c is T).ConvertAll(c => (T)(object)c).ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var all = Collect<T>(includeInactive, true);
			return all.Count > 0 ? all[0] : default;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
		public T[] GetComponentsInChildren<T>(bool includeInactive) => Collect<T>(includeInactive, false).ToArray();

		public T GetComponentInParent<T>() => GetComponentInParent<T>(false);
		public T GetComponentInParent<T>(bool includeInactive)
		{
			for (var t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				var c = t.gameObject.GetComponent(typeof(T));
				if (c != null) return (T)(object)c;
			}
			return default;
		}

		// Depth-first, self first; active objects only unless includeInactive.
		List<T> Collect<T>(bool includeInactive, bool firstOnly)
		{
			var found = new List<T>();
			void Walk(GameObject go)
			{
				if (!includeInactive && !go.activeInHierarchy) return;
				foreach (var c in go.m_Components)
				{
					if (c.m_Destroyed || !(c is T t)) continue;
					found.Add(t);
					if (firstOnly) return;
				}
				foreach (var child in go.m_Transform.m_Children.ToArray())
				{
					if (firstOnly && found.Count > 0) return;
					Walk(child.gameObject);
				}
			}
			Walk(this);
			return found;
		}

		public static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (var go in SceneManager.LoadedObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[0] || (rooted && go.m_Transform.m_Parent != null)) continue;
				var t = go.m_Transform;
				for (int i = 1; i < parts.Length && t != null; i++)
					t = t.m_Children.Find(c => c.gameObject.activeInHierarchy && c.name == parts[i]);
				if (t != null) return t.gameObject;
			}
			return null;
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError($"SendMessage {methodName} has no receiver!");
		}

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			bool any = false;
			void Walk(GameObject go)
			{
				any |= Messages.Send(go, methodName, parameter);
				foreach (var child in go.m_Transform.m_Children.ToArray()) Walk(child.gameObject);
			}
			Walk(this);
			if (!any && options == SendMessageOptions.RequireReceiver && activeInHierarchy)
				Debug.LogError($"BroadcastMessage {methodName} has no receiver!");
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}
}

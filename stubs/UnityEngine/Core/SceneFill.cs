// Stand-in for the scene file's references (engine not available here): fills what the host's scene builder left null.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class SceneFill
	{
		const int MaxDepth = 2;

		// Game-declared fields only (the host sets the stand-ins' own). Null engine-object fields get the only component of
		// their type among these roots, else a blank placeholder (a child named after the field); null arrays, lists,
		// strings and [Serializable] objects become empty ones.
		internal static void Fill(IEnumerable<GameObject> roots)
		{
			var components = roots.ToArray().SelectMany(SceneManager.Tree).SelectMany(go => go.m_Components).ToList();
			var queue = new Queue<(Component, int)>(components.Select(c => (c, 0)));
			while (queue.Count > 0)
			{
				var (component, depth) = queue.Dequeue();
				foreach (var field in Serialization.Fields(component.GetType()))
				{
					if (field.DeclaringType.Assembly == typeof(SceneFill).Assembly || field.GetValue(component) != null) continue;
					Type type = field.FieldType;
					object value;
					if (typeof(Object).IsAssignableFrom(type))
					{
						var matches = type == typeof(GameObject) ? null : components.Where(type.IsInstanceOfType).Take(2).ToList();
						if (matches != null && matches.Count == 1) value = matches[0];
						else
						{
							value = Placeholder(type, field.Name, component.gameObject);
							if (value is Component created && depth + 1 < MaxDepth) queue.Enqueue((created, depth + 1));
						}
					}
					else value = Empty(type);
					if (value != null) field.SetValue(component, value);
				}
			}
		}

		static object Placeholder(Type type, string name, GameObject owner)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (type.IsAbstract || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)) return null;
				var go = new GameObject(owner.SceneData, name, type == typeof(RectTransform) ? typeof(RectTransform) : typeof(Transform));
				go.m_Transform.AttachRaw(owner.m_Transform);
				if (type == typeof(GameObject)) return go;
				if (typeof(Transform).IsAssignableFrom(type)) return go.m_Transform;
				return go.AddComponent(type);
			}
			return Assets.Placeholder(type, name);
		}

		static object Empty(Type type)
		{
			if (type == typeof(string)) return "";
			if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
			if (Serialization.IsList(type)) return Activator.CreateInstance(type);
			if (!type.IsValueType && Serialization.IsPlain(type)) return Serialization.New(type);
			return null;
		}
	}
}

// Stand-in for the engine's Instantiate (engine not available here): deep copy of a GameObject tree.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	internal static class Cloner
	{
		const int MaxDepth = 10;

		internal static Object Instantiate(Object original, Transform parent, bool worldSpace, (Vector3 pos, Quaternion rot)? at)
		{
			if (!Object.IsAlive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
			{
				return original.CloneAsset();
			}
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var root = CopyNode(source, map);
			root.name = source.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, pair.Value, map);

			Transform src = source.m_Transform, dst = root.m_Transform;
			if (parent != null) dst.AttachRaw(parent);
			else
			{
				root.m_Scene = SceneManager.s_ForNew;
				root.m_Scene.roots.Add(root);
			}
			if (at.HasValue)
			{
				dst.position = at.Value.pos;
				dst.rotation = at.Value.rot;
			}
			else if (parent == null || worldSpace)
			{
				dst.position = src.position;
				dst.rotation = src.rotation;
				Vector3 s = src.lossyScale, p = parent == null ? Vector3.one : parent.lossyScale;
				dst.localScale = new Vector3(p.x == 0f ? 0f : s.x / p.x, p.y == 0f ? 0f : s.y / p.y, p.z == 0f ? 0f : s.z / p.z);
			}
			if (Lifecycle.IsRunning(root)) Lifecycle.Activate(root);
			return (Object)map[original];
		}

		static GameObject CopyNode(GameObject src, Dictionary<object, object> map)
		{
			var dst = new GameObject(null, src.name, src.m_Transform.GetType())
			{
				m_ActiveSelf = src.m_ActiveSelf,
				layer = src.layer,
				tag = src.tag
			};
			map[src] = dst;
			map[src.m_Transform] = dst.m_Transform;
			dst.m_Transform.CopyLocal(src.m_Transform);
			if (src.m_Transform is RectTransform rt) ((RectTransform)dst.m_Transform).CopyRect(rt);
			foreach (var c in src.m_Components)
			{
				if (c is Transform) continue;
				var copy = dst.AddComponentRaw(c.GetType());
				if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
				map[c] = copy;
			}
			foreach (var child in src.m_Transform.m_Children)
				CopyNode(child.gameObject, map).m_Transform.AttachRaw(dst.m_Transform);
			return dst;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, int depth = 0)
		{
			foreach (var f in Serialization.Fields(from.GetType()))
				f.SetValue(to, Copy(f.GetValue(from), map, depth));
		}

		// References into the copied tree point at the copy; arrays, lists and [Serializable] objects are copied.
		static object Copy(object value, Dictionary<object, object> map, int depth)
		{
			switch (value)
			{
				// Null stays null, whereas Unity's serializer turns a null field of a plain
				// [Serializable] class into a new empty instance.
				case null:
					return null;
				case Object o:
					return map.TryGetValue(o, out var mapped) ? mapped : o;
				case string _:
					return value;
				case Array a:
					var array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map, depth), i);
					return array;
				case IList list when Serialization.IsList(value.GetType()):
					var copy = (IList)Activator.CreateInstance(value.GetType());
					foreach (var item in list) copy.Add(Copy(item, map, depth));
					return copy;
			}
			Type t = value.GetType();
			// Structs are kept as they are, so a reference inside one that points into the copied
			// tree still points at the original, where Unity's serializer would remap it.
			if (t.IsValueType || !Serialization.IsPlain(t)) return value;
			if (depth >= MaxDepth) return null;
			var clone = Serialization.New(t);
			CopyFields(value, clone, map, depth + 1);
			return clone;
		}
	}
}

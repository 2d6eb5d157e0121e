// Stand-in for the engine's message dispatch (engine not available here): methods found by name via reflection.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string, Type), MethodInfo> s_Cache = new Dictionary<(Type, string, Type), MethodInfo>();

		// Most-derived declaration first; with an argument, a one-parameter method that takes it, else a parameterless one.
		internal static MethodInfo Find(Type type, string name, object arg)
		{
			var key = (type, name, arg?.GetType());
			if (s_Cache.TryGetValue(key, out var cached)) return cached;
			MethodInfo found = null;
			for (var t = type; t != null && found == null; t = t.BaseType)
			{
				MethodInfo none = null, one = null;
				foreach (var m in t.GetMethods(Flags))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					var ps = m.GetParameters();
					if (ps.Length == 0) none = none ?? m;
					else if (ps.Length == 1 && (arg == null ? !ps[0].ParameterType.IsValueType || ps[0].HasDefaultValue : ps[0].ParameterType.IsInstanceOfType(arg)))
						one = one ?? m;
				}
				found = arg != null ? one ?? none : none ?? one;
			}
			s_Cache[key] = found;
			return found;
		}

		internal static object Invoke(MonoBehaviour target, MethodInfo method, object arg)
		{
			try
			{
				var args = method.GetParameters().Length == 1 ? new[] { arg } : null;
				return method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
			}
			catch (Exception ex)
			{
				Debug.LogException(ex, target);
				return null;
			}
		}

		// A lifecycle message; a Start that returns IEnumerator runs as a coroutine.
		internal static void Call(MonoBehaviour target, string name, object arg = null)
		{
			var method = Find(target.GetType(), name, arg);
			if (method == null || method.GetParameters().Length != (arg == null ? 0 : 1)) return;
			if (Invoke(target, method, arg) is IEnumerator routine && name == "Start") target.StartCoroutine(routine);
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			if (!go.activeInHierarchy) return false;
			bool any = false;
			foreach (var c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_Destroyed) continue;
				var method = Find(mb.GetType(), name, arg);
				if (method == null) continue;
				any = true;
				Invoke(mb, method, arg);
			}
			return any;
		}
	}
}

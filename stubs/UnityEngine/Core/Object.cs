// Stand-in for UnityEngine's Object (engine not available here): identity, fake null, Instantiate, Destroy.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int s_NextId;

		int m_InstanceID = ++s_NextId;
		string m_Name;
		internal bool m_Destroyed;

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => m_Name;
		internal virtual void SetName(string value) => m_Name = value;

		internal Object CloneAsset()
		{
			var copy = (Object)MemberwiseClone();
			copy.m_InstanceID = ++s_NextId;
			copy.name = name + "(Clone)";
			return copy;
		}

		public override int GetHashCode() => m_InstanceID;

		public override bool Equals(object other)
		{
			var o = other as Object;
			if (o == null && other != null && !(other is Object)) return false;
			return Same(this, o);
		}

		public override string ToString() => $"{name} ({GetType().FullName})";

		internal static bool IsAlive(Object o) => (object)o != null && !o.m_Destroyed;

		static bool Same(Object x, Object y)
		{
			bool xNull = !IsAlive(x), yNull = !IsAlive(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator ==(Object x, Object y) => Same(x, y);
		public static bool operator !=(Object x, Object y) => !Same(x, y);
		public static implicit operator bool(Object exists) => IsAlive(exists);

		public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, false, null);
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
			Cloner.Instantiate(original, null, true, (position, rotation));
		public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
			(T)Instantiate((Object)original, position, rotation);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t)
		{
			if (IsAlive(obj)) Lifecycle.s_PendingDestroy.Add((obj, Time.s_Time + t));
		}

		public static void DestroyImmediate(Object obj) => Lifecycle.DestroyNow(obj);

		public static void DontDestroyOnLoad(Object target) => SceneManagement.SceneManager.KeepOnLoad(target);

		public static T[] FindObjectsOfType<T>() where T : Object => Array.ConvertAll(FindObjectsOfType(typeof(T)), o => (T)o);
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (var go in SceneManagement.SceneManager.LoadedObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (var c in go.m_Components)
					if (type.IsInstanceOfType(c) && !c.m_Destroyed) found.Add(c);
			}
			return found.ToArray();
		}
	}
}

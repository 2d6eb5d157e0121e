// Stand-in for UnityEngine's Transform (engine not available here): parent/child tree and TRS math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World = 0,
		Self = 1
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition;
		Quaternion m_LocalRotation = Quaternion.identity;
		Vector3 m_LocalScale = Vector3.one;

		internal Transform() { }

		internal void CopyLocal(Transform from)
		{
			m_LocalPosition = from.m_LocalPosition;
			m_LocalRotation = from.m_LocalRotation;
			m_LocalScale = from.m_LocalScale;
		}

		public Vector3 localPosition { get => m_LocalPosition; set => m_LocalPosition = value; }
		public Quaternion localRotation { get => m_LocalRotation; set => m_LocalRotation = value.normalized; }
		public Vector3 localScale { get => m_LocalScale; set => m_LocalScale = value; }

		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => localRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		/// <summary>
		/// Axes are multiplied one by one here, ignoring rotations, whereas Unity's lossyScale
		/// reads the scale back from the rotated world matrix. For example, a child with scale
		/// (1,1,1), turned 90° about z under a parent scaled (2,1,1), gives (2,1,1) here but about
		/// (1,2,1) in Unity.
		/// </summary>
		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

		public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
		public Vector3 right { get => rotation * Vector3.right; set => rotation = Quaternion.FromToRotation(Vector3.right, value); }
		public Vector3 up { get => rotation * Vector3.up; set => rotation = Quaternion.FromToRotation(Vector3.up, value); }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				var local = Matrix4x4.TRS(m_LocalPosition, m_LocalRotation, m_LocalScale);
				return m_Parent == null ? local : m_Parent.localToWorldMatrix * local;
			}
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 q = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, p);
			return m_Parent == null ? q : m_Parent.TransformPoint(q);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 q = m_Parent == null ? p : m_Parent.InverseTransformPoint(p);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (q - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformVector(Vector3 v)
		{
			Vector3 q = m_LocalRotation * Vector3.Scale(m_LocalScale, v);
			return m_Parent == null ? q : m_Parent.TransformVector(q);
		}

		public Vector3 InverseTransformVector(Vector3 v)
		{
			Vector3 q = m_Parent == null ? v : m_Parent.InverseTransformVector(v);
			return Divide(Quaternion.Inverse(m_LocalRotation) * q, m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 d) => rotation * d;

		static Vector3 Divide(Vector3 v, Vector3 s) =>
			new Vector3(s.x == 0f ? 0f : v.x / s.x, s.y == 0f ? 0f : v.y / s.y, s.z == 0f ? 0f : v.z / s.z);

		public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
		{
			Quaternion q = Quaternion.Euler(eulers);
			if (relativeTo == Space.Self) localRotation = m_LocalRotation * q;
			else rotation = q * rotation;
		}

		public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self) =>
			Rotate(new Vector3(xAngle, yAngle, zAngle), relativeTo);

		public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.sqrMagnitude > 1E-10f) rotation = Quaternion.LookRotation(dir, worldUp);
		}

		public Transform parent { get => m_Parent; set => SetParent(value); }

		public Transform root
		{
			get
			{
				var t = this;
				while (t.m_Parent != null) t = t.m_Parent;
				return t;
			}
		}

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, m_Parent)) return;
			if (p != null && p.IsChildOf(this))
			{
				Debug.LogError("Cannot make a GameObject a child of itself or its children.");
				return;
			}
			var go = gameObject;
			bool was = Lifecycle.IsRunning(go);
			Vector3 wp = position, ws = lossyScale;
			Quaternion wr = rotation;
			AttachRaw(p);
			if (worldPositionStays)
			{
				position = wp;
				rotation = wr;
				m_LocalScale = p == null ? ws : Divide(ws, p.lossyScale);
			}
			Lifecycle.Transition(go, was);
		}

		// Moves this node under p (or to the roots of its scene), without messages or world-value fixes.
		internal void AttachRaw(Transform p)
		{
			var scene = gameObject.SceneData;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			else scene?.roots.Remove(gameObject);
			m_Parent = p;
			if (p != null)
			{
				p.m_Children.Add(this);
				gameObject.m_Scene = null;
			}
			else
			{
				gameObject.m_Scene = scene;
				scene?.roots.Add(gameObject);
			}
		}

		public bool IsChildOf(Transform parent)
		{
			for (var t = this; t != null; t = t.m_Parent)
				if (ReferenceEquals(t, parent)) return true;
			return false;
		}

		public int childCount => m_Children.Count;

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
			return m_Children[index];
		}

		public Transform Find(string n)
		{
			var t = this;
			foreach (var part in n.Split('/'))
			{
				t = t.m_Children.Find(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void SetSiblingIndex(int index)
		{
			if (m_Parent != null) Move(m_Parent.m_Children, this, index);
			else if (gameObject.SceneData != null) Move(gameObject.SceneData.roots, gameObject, index);
		}

		static void Move<T>(List<T> list, T item, int index)
		{
			list.Remove(item);
			list.Insert(Math.Clamp(index, 0, list.Count), item);
		}

		public void SetAsFirstSibling() => SetSiblingIndex(0);
		public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

		// Live enumeration by index, as in Unity (destroying children while iterating skips some).
		public IEnumerator GetEnumerator()
		{
			for (int i = 0; i < m_Children.Count; i++) yield return m_Children[i];
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message) { }
	}
}

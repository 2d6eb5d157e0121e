// Stand-in for UnityEngine's Component and Behaviour (engine not available here).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.m_Transform;

		internal override string GetName() => m_GameObject.name;
		internal override void SetName(string value) => m_GameObject.name = value;

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T GetComponentInChildren<T>(bool includeInactive) => m_GameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive) => m_GameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		internal bool m_EnableCalled; // OnEnable has run and OnDisable has not since

		public bool enabled
		{
			get => m_Enabled;
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (this is MonoBehaviour mb && mb.m_Awoken && Lifecycle.IsRunning(m_GameObject))
				{
					if (value) Lifecycle.Enable(mb);
					else Lifecycle.Disable(mb);
				}
			}
		}

		public bool isActiveAndEnabled => this is MonoBehaviour ? m_EnableCalled : m_Enabled && m_GameObject.activeInHierarchy;
	}
}

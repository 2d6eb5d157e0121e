// Stand-in for UnityEngine.Events (UnityEvent, UnityAction): runtime listeners, and the calls a scene file wires in the
// inspector, which Instantiate copies (engine not available here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);

	// One inspector-wired call: the target's method with no argument, the event's own argument, an int or an object.
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public Object objectArgument;
		public int intArgument;
	}

	public abstract class UnityEventBase
	{
		internal readonly List<System.Delegate> m_Calls = new List<System.Delegate>();
		[SerializeField] private List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

		// What the inspector stores (the host wires its scenes with it): argument is an int, an Object or null.
		public void AddPersistentListener(Object target, string methodName, object argument = null)
		{
			m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, objectArgument = argument as Object, intArgument = argument is int n ? n : 0 });
		}

		protected void InvokePersistent(object eventArgument)
		{
			foreach (var call in m_PersistentCalls.ToArray())
			{
				if (!call.target) continue;
				var method = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).First(m => m.Name == call.methodName && m.GetParameters().Length <= 1);
				var type = method.GetParameters().FirstOrDefault()?.ParameterType;
				object value = type == null ? null : type == typeof(int) ? call.intArgument : type.IsInstanceOfType(eventArgument) ? eventArgument : call.objectArgument;
				try { method.Invoke(call.target, type == null ? null : new[] { value }); }
				catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void Invoke()
		{
			InvokePersistent(null);
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_Calls.Add(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent(arg0);
			foreach (UnityAction<T0> call in m_Calls.ToArray()) call(arg0);
		}
	}
}

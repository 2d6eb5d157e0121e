// Stand-in for UnityEngine's MonoBehaviour (engine not available here): coroutines; messages are sent by Lifecycle.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken;
		internal bool m_Started;

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

		public Coroutine StartCoroutine(string methodName, object value)
		{
			var method = Messages.Find(GetType(), methodName, value);
			if (method == null)
			{
				Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
				return null;
			}
			var args = method.GetParameters().Length == 1 ? new[] { value } : null;
			var routine = method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null) as IEnumerator;
			return routine == null ? null : Coroutines.Start(this, routine, methodName);
		}

		public void StopCoroutine(string methodName) => Coroutines.Stop(this, c => c.m_MethodName == methodName);
		public void StopAllCoroutines() => Coroutines.Stop(this, c => true);

		public static void print(object message) => Debug.Log(message);
	}
}

// Stand-in for UnityEngine.EventSystems.ExecuteEvents: the host delivers pointer events through it as the engine would (engine not available here).
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IPointerDownHandler> pointerDownHandler { get; } = (h, d) => h.OnPointerDown(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerUpHandler> pointerUpHandler { get; } = (h, d) => h.OnPointerUp(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IPointerClickHandler> pointerClickHandler { get; } = (h, d) => h.OnPointerClick(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IDragHandler> dragHandler { get; } = (h, d) => h.OnDrag(ValidateEventData<PointerEventData>(d));

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T t = data as T;
			if (t == null) throw new System.ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data.GetType(), typeof(T)));
			return t;
		}

		// Every enabled component of an active target that implements T gets the event; a handler's exception is logged.
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = new List<T>();
			if (target != null && target.activeInHierarchy)
			{
				foreach (Component component in target.GetComponents<Component>())
				{
					if (!(component is T)) continue;
					Behaviour behaviour = component as Behaviour;
					if (behaviour == null || behaviour.isActiveAndEnabled) handlers.Add((T)(object)component);
				}
			}
			foreach (T handler in handlers)
			{
				try { functor(handler, eventData); }
				catch (System.Exception e) { Debug.LogException(e); }
			}
			return handlers.Count > 0;
		}
	}
}

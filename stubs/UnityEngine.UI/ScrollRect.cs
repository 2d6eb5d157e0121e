// Stand-in for UnityEngine.UI.ScrollRect: a drag moves the content on the allowed axes and fires onValueChanged; no inertia (engine not available here).
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IDragHandler
	{
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		public RectTransform content { get; set; }
		[SerializeField] private bool m_Horizontal = true, m_Vertical = true;
		[SerializeField] private float m_DecelerationRate = 0.135f;

		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public float decelerationRate { get { return m_DecelerationRate; } set { m_DecelerationRate = value; } }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		// 0 = content's left/bottom edge at its parent's (the viewport), 1 = its right/top edge there.
		public Vector2 normalizedPosition
		{
			get
			{
				Rect view = ((RectTransform)content.parent).rect, inner = content.rect;
				Vector3 p = content.localPosition;
				return new Vector2(Normalized(view.xMin, p.x + inner.xMin, inner.width - view.width),
					Normalized(view.yMin, p.y + inner.yMin, inner.height - view.height));
			}
		}

		private static float Normalized(float viewMin, float contentMin, float hidden)
		{
			if (hidden <= 0f) return viewMin > contentMin ? 1f : 0f;
			return (viewMin - contentMin) / hidden;
		}

		public virtual void OnDrag(PointerEventData eventData)
		{
			if (content == null || !IsActive()) return;
			Vector2 delta = eventData.delta;
			if (!horizontal) delta.x = 0f;
			if (!vertical) delta.y = 0f;
			// Unity drags only with the left button, maps the pointer delta into local space and
			// keeps content within elastic or clamped bounds; this stub adds the raw delta
			// unbounded.
			content.anchoredPosition += delta;
			onValueChanged.Invoke(normalizedPosition);
		}
	}
}

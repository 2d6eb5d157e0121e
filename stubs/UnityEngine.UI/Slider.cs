// Stand-in for UnityEngine.UI.Slider: value kept within minValue..maxValue, onValueChanged on change (engine not available here).
using UnityEngine.Events;

namespace UnityEngine.UI
{
	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float> { }

		[SerializeField] private float m_MinValue = 0f, m_MaxValue = 1f, m_Value;

		/// <summary>
		/// Unlike Unity, a new range here leaves the current value unclamped.
		/// </summary>
		public float minValue { get { return m_MinValue; } set { m_MinValue = value; } }
		public float maxValue { get { return m_MaxValue; } set { m_MaxValue = value; } }
		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public virtual float value
		{
			get { return m_Value; }
			set
			{
				float newValue = Mathf.Clamp(value, minValue, maxValue);
				if (m_Value == newValue) return;
				m_Value = newValue;
				onValueChanged.Invoke(newValue);
			}
		}
	}
}

// Stand-in for UnityEngine's RectTransform (engine not available here): layout data over the Transform.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		/// <summary>
		/// This stub has no public anchorMin, anchorMax or pivot properties, unlike Unity's
		/// RectTransform. So these values keep their centred defaults unless CopyRect copies them
		/// from another RectTransform.
		/// </summary>
		Vector2 m_AnchorMin = new Vector2(0.5f, 0.5f);
		Vector2 m_AnchorMax = new Vector2(0.5f, 0.5f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		Vector2 m_SizeDelta = new Vector2(100f, 100f);

		internal RectTransform() { }

		internal void CopyRect(RectTransform from)
		{
			m_AnchorMin = from.m_AnchorMin;
			m_AnchorMax = from.m_AnchorMax;
			m_Pivot = from.m_Pivot;
			m_SizeDelta = from.m_SizeDelta;
		}

		// Where the anchors (weighted by the pivot) sit in the parent's local space.
		Vector2 AnchorReference
		{
			get
			{
				if (!(m_Parent is RectTransform p)) return Vector2.zero;
				Rect r = p.rect;
				Vector2 a = m_AnchorMin + Vector2.Scale(m_AnchorMax - m_AnchorMin, m_Pivot);
				return r.position + Vector2.Scale(a, r.size);
			}
		}

		public Vector2 anchoredPosition
		{
			get => (Vector2)localPosition - AnchorReference;
			set
			{
				Vector2 p = value + AnchorReference;
				localPosition = new Vector3(p.x, p.y, localPosition.z);
			}
		}

		public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }

		public Rect rect
		{
			get
			{
				Vector2 size = m_SizeDelta;
				if (m_Parent is RectTransform p) size += Vector2.Scale(p.rect.size, m_AnchorMax - m_AnchorMin);
				return new Rect(-Vector2.Scale(m_Pivot, size), size);
			}
		}

		public Vector2 offsetMin
		{
			get => anchoredPosition - Vector2.Scale(m_SizeDelta, m_Pivot);
			set
			{
				Vector2 offset = value - offsetMin;
				m_SizeDelta -= offset;
				anchoredPosition += Vector2.Scale(offset, Vector2.one - m_Pivot);
			}
		}
	}
}

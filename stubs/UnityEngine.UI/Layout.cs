// Stand-in for UnityEngine.UI's layout components and CanvasScaler as plain data; no layout is computed (engine not available here).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class LayoutGroup : UIBehaviour { }

	public class GridLayoutGroup : LayoutGroup
	{
		[SerializeField] private Vector2 m_CellSize = new Vector2(100f, 100f), m_Spacing = Vector2.zero;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class LayoutElement : UIBehaviour
	{
		[SerializeField] private bool m_IgnoreLayout;

		public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; } }
	}

	/// <summary>
	/// Unity's CanvasScaler requires a Canvas, not a RectTransform.
	/// </summary>
	[RequireComponent(typeof(RectTransform))]
	public class CanvasScaler : UIBehaviour
	{
		[SerializeField] private float m_MatchWidthOrHeight;

		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
	}
}

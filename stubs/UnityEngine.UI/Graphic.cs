// Stand-in for UnityEngine.UI's Graphic, MaskableGraphic, Text and Image as plain data holders (engine not available here).
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>
	/// Unity's enum has nine anchors with MiddleCenter at 4; here there are two and it is 1.
	/// </summary>
	public enum TextAnchor { UpperLeft, MiddleCenter }
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField] private Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public abstract class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		[SerializeField] private string m_Text = string.Empty;
		[SerializeField] private TextAnchor m_Alignment;

		public virtual string text
		{
			get { return m_Text; }
			set { m_Text = value ?? string.Empty; }
		}

		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
	}

	public class Image : MaskableGraphic
	{
		[SerializeField] private Sprite m_Sprite;
		[SerializeField] private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }

		public float fillAmount
		{
			get { return m_FillAmount; }
			set { m_FillAmount = Mathf.Clamp01(value); }
		}
	}
}

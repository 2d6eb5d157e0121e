/*
 * Animates a RectTransform's height between a shrunk and an expanded size. Each click flips the
 * direction, Update interpolates linearly over the target time, and every enable resets the height
 * to shrunk.
 */
using UnityEngine;

namespace tangent.tomrun.ui.lobby.main
{
	public class Menu : MonoBehaviour
	{
		public RectTransform i_rtfmExpand = null;

		public float i_fShrinkSize = 0F;
		public float i_fExpandSize = 0F;
		public float i_fTargetTime = 0F;

		bool m_bExpand = false;
		float m_fRemainTime = 0F;
		float m_fDistance = 0F;


		void Start()
		{
			Init();
		}

		void OnEnable()
		{
			Init();
		}

		void Init()
		{
			SetSize(i_fShrinkSize);
			m_bExpand = false;
			m_fRemainTime = 0F;
			m_fDistance = i_fExpandSize - i_fShrinkSize;
		}

		void SetSize(float fSize)
		{
			// The last frame's time usually ends slightly negative, so the computed height can
			// overshoot; clamping keeps it between the two sizes.
			if (fSize < i_fShrinkSize) {
				fSize = i_fShrinkSize;
			} else if (fSize > i_fExpandSize) {
				fSize = i_fExpandSize;
			}

			Vector2 vec2NewSize = new Vector2(i_rtfmExpand.sizeDelta.x, fSize);
			i_rtfmExpand.sizeDelta = vec2NewSize;
		}

		public void OnClick()
		{
			if (m_fRemainTime < 0F) {
				m_fRemainTime = 0F;
			}
			// Reversing mid-animation keeps the height continuous: with a target of 1s, a click
			// while expanding with 0.3s left gives 0.7s of shrinking, and both formulas give
			// shrink + 0.7 × distance.
			m_fRemainTime = i_fTargetTime - m_fRemainTime;

			m_bExpand = !m_bExpand;
		}

		void Update()
		{
			if (m_fRemainTime > 0F) {
				m_fRemainTime -= Time.deltaTime;

				float fRatio = 0F;

				if (m_bExpand) {
					fRatio = m_fDistance * (1F - m_fRemainTime / i_fTargetTime);
				} else {
					fRatio = m_fDistance * (m_fRemainTime / i_fTargetTime);
				}

				float fCurSize = i_fShrinkSize + fRatio;
				SetSize(fCurSize);
			}
		}

	}
}

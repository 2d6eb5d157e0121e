/*
 * Adapts the UI layout to the screen's aspect ratio once, in Awake. A width-to-height ratio below
 * 0.6 counts as a tall screen; it picks the larger background size and a canvas scaler that
 * matches width. Each step is skipped when its reference is unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

public class BackgroundSize : MonoBehaviour
{
	public RectTransform m_bgT;
	public CanvasScaler m_cavasScaler;
	public RectTransform m_topPos;
	private bool isHeightChk;
	
	// Use this for initialization
	void Awake()
	{
		// For example, 1080x2340 gives about 0.46 and 1080x1920 gives 0.5625, so both are tall,
		// while 1536x2048 gives 0.75, which is not.
		float checkVal = (float)Screen.width / (float)Screen.height;
		isHeightChk = checkVal < .6f;
		SetBackgroundSize();
		SetCanvasScale();
		SetLobbyTopPosition();
	}
	// 이미지 16x9 사이즈에 width에 맞춘 사이즈
	void SetBackgroundSize()
	{
		if (m_bgT == null)
		{
			return;
		}
		if (isHeightChk)
		{
			m_bgT.sizeDelta = new Vector2(1325, 2346f);
		}
		else
		{
			m_bgT.sizeDelta = new Vector2(960, 1710f);
		}
	}
	void SetCanvasScale()
	{
		if (m_cavasScaler == null)
		{
			return;
		}
		if (isHeightChk)
		{
			m_cavasScaler.matchWidthOrHeight = 0;
		}
		else
		{
			m_cavasScaler.matchWidthOrHeight = 1;
		}
	}
	void SetLobbyTopPosition()
	{
		if (m_topPos == null)
		{
			return;
		}
		float checkVal = (float)Screen.width / (float)Screen.height;
		// This threshold is stricter than isHeightChk: 1080x2340 (about 0.46) moves the top down
		// 50 units, while 1080x1920 (0.5625) leaves it in place.
		bool isSmall = checkVal < .5f;
		if (isSmall)
		{
			m_topPos.anchoredPosition = new Vector2(m_topPos.anchoredPosition.x, m_topPos.anchoredPosition.y - 50f);
		}
		else
		{
			m_topPos.anchoredPosition = new Vector2(m_topPos.anchoredPosition.x, m_topPos.anchoredPosition.y);
		}
	}
}

using UnityEngine;
using UnityEngine.UI;

using tangent.tomrun.sound;
using UnityEngine.EventSystems;

/// <summary>
/// Plays the button sound on every click.
/// </summary>
public class ButtonSound : MonoBehaviour, IPointerDownHandler, IPointerClickHandler
{
	private Button m_btn;
	bool m_bInhibitClickSound = false;

	void Start()
	{
		m_btn = GetComponent<Button>();
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		// Recorded at press time, but the click handler does not read it.
		m_bInhibitClickSound = (m_btn != null && ((!m_btn.IsActive()) || (m_btn.interactable == false)));
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		SoundManager.EFFECT eEffect = SoundManager.EFFECT.Button;
		SoundManager.Instance.PlayEffect(eEffect);
	}
}

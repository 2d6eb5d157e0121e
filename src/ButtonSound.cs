/*
 * Plays the shared button click effect when a pointer click completes, unless the Button on the
 * same object was inactive or not interactable when it was pressed.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.tomrun.sound;
using UnityEngine.EventSystems;

/// <summary>
/// Plays the button sound on every click of an active, interactable button.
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
		// Judged at press time; with no Button component the flag stays false and every click
		// makes a sound.
		m_bInhibitClickSound = (m_btn != null && ((!m_btn.IsActive()) || (m_btn.interactable == false)));
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (m_bInhibitClickSound)
		{
			return;
		}

		SoundManager.EFFECT eEffect = SoundManager.EFFECT.Button;
		SoundManager.Instance.PlayEffect(eEffect);
	}
}

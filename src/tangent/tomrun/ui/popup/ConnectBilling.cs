/*
 * Overlay toggled by Open and Close, with no back-button entry. It starts hidden unless Open ran
 * before its first Awake.
 */
using UnityEngine;

namespace tangent.tomrun.ui.popup
{
	public class ConnectBilling : MonoBehaviour
	{
		private bool m_bOpened;

		private void Awake()
		{
			if (!m_bOpened)
			{
				gameObject.SetActive(false);
			}
		}

		public void Open()
		{
			m_bOpened = true;
			gameObject.SetActive(true);
		}

		public void Close()
		{
			m_bOpened = false;
			gameObject.SetActive(false);
		}
	}
}

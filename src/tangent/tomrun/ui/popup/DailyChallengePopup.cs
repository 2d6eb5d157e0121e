/*
 * Popup shell that registers with BackButtonHandler on Open and pops on Close, while CloseForce
 * only hides it. UpdateUI, called on each Open, does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.tomrun.data;

namespace tangent.tomrun.ui.popup
{
	public class DailyChallengePopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		private bool					m_bOpened							;

		void Awake()
		{
			// Awake may run inside Open's activation, after m_bOpened is set, so it only hides the
			// popup when it was not opened.
			if ( ! m_bOpened )
			{
				gameObject.SetActive(false);
			}
		}

		public void Open()
		{
			BackButtonHandler.Instance.Push ( this, false );

			m_bOpened = true;

			gameObject.SetActive(true);

			UpdateUI();
		}

		public void Close()
		{
			BackButtonHandler.Instance.Pop(this);

			CloseForce();
		}

		public void CloseForce()
		{
			m_bOpened = false;

			gameObject.SetActive(false);
		}

		#region Event
		public void OnClick_BackButton()
		{
			Close();
		}

		public void OnClick_Close()
		{
			Close();
		}
		#endregion

		private void UpdateUI()
		{
		}
	}
}

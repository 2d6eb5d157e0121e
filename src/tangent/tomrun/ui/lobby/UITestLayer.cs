/*
 * Test overlay that opens once and closes on the back button or on any left mouse press, but only
 * while touch is enabled. Open ignores repeat calls while the overlay is already open.
 */
using UnityEngine;

namespace tangent.tomrun.ui.lobby
{
	public class UITestLayer : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		bool	m_bActivateTouch	;

		bool	m_isOpened			;

		public void Open()
		{
			// m_isOpened keeps a second Open from pushing this receiver onto BackButtonHandler
			// again.
			if ( m_isOpened )
				return;

			gameObject.SetActive(true);

			BackButtonHandler.Instance.Push ( this, false );

			m_bActivateTouch = true;

			m_isOpened = true;

			Debug.Log("UITestLayer::Opened");
		}

		void Close()
		{
			if ( !m_bActivateTouch )
			{
				return;
			}

			BackButtonHandler.Instance.Pop(this);

			gameObject.SetActive(false);

			m_isOpened = false;

			Debug.Log("UITestLayer::Closed");
		}

		public void EnableTouch()
		{
			m_bActivateTouch = true;
		}

		void DisableTouch()
		{
			m_bActivateTouch = false;
		}

		//
		// event
		//
		public void OnClick_BackButton()
		{
			this.Close();
		}

		#region Debug
		void Update()
		{
			if ( Input.GetMouseButtonDown(0) )
			{
				Close();
			}
		}
		#endregion
	}
}

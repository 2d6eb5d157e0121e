/*
 * Popup that shows one set product in an EventProductItem, looked up by a fixed ID when the popup
 * first wakes. It opens and closes through BackButtonHandler, and CloseForce hides it without
 * popping.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.tomrun.data;

namespace tangent.tomrun.ui.popup
{
	public class DoubleCoinPopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public ui.lobby.store.EventProductItem				i_objEventProductItem					;

		private bool					m_bOpened							;

		void Awake()
		{
			// Binding happens in Awake, so the item is filled once per instance and not refreshed
			// on later Opens.
			SetProductData objSetProductData = ProductDataManager.Instance.GetSetProductDataByID ( 1000000 );
			i_objEventProductItem.SetData ( objSetProductData );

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

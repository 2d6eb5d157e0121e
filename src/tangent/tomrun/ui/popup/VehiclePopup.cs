/*
 * Popup showing how many ride items the inventory holds, along with the purchase price from that
 * item's product data. Open registers it on the back-button stack and refreshes the count and
 * price; Close pops it and hides it, while CloseForce only hides it. An inventory listener
 * refreshes the count whenever rides are added.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using tangent.tomrun.localization;
using tangent.tomrun.sound;
using tangent.tomrun.item;
using tangent.tomrun.ui.lobby.store;

namespace tangent.tomrun.ui.popup
{
	public class VehiclePopup : ProductItem, BackButtonHandler.IBackButtonReceiver
	{
		public Text i_txtCount;
		private bool m_bOpened;

		private void Awake()
		{
			Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.T_USE_RIDE, OnAddRide);
			m_objProductData = ProductDataManager.Instance.GetByItemID(ITEM_PREDEFINED_ID.T_USE_RIDE);

			// If Open activates the object for the first time, Awake runs with m_bOpened already
			// true, so the popup stays visible.
			if (m_bOpened == false)
			{
				gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.T_USE_RIDE, OnAddRide);
		}

		public void Open()
		{
			BackButtonHandler.Instance.Push(this, false);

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

		#region BackButtonHandler.IBackButtonReceiver
		public void OnClick_BackButton()
		{
			Close();
		}
		#endregion

		public void OnClick_Close()
		{
			Close();
		}

		public void OnAddRide(Item objItem, long lUseCount)
		{
			UpdateUI_Count();
		}

		#region UpdateUI
		private void UpdateUI()
		{
			UpdateUI_Count();
			// SetPrice comes from ProductItem and uses the m_objProductData looked up in Awake.
			SetPrice();
		}

		private void UpdateUI_Count()
		{
			i_txtCount.text = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.T_USE_RIDE).ToString();
		}
		#endregion
	}
}

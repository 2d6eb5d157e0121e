/*
 * Store row for a single-use item that shows its icon, name, price and a state line. The state
 * line stays current through listeners on the item's add and consume inventory events. The
 * listeners follow the item of the current data: SetData moves them when it is called again, and
 * OnDestroy removes them.
 */
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.resource;
using tangent.gamelib.localization;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.lobby.store
{
	public class SingleUseProductItem : ProductItem, IRegularProductItem
	{
		public Image i_imgIcon;
		public Text i_txtName;
		public Text i_txtState;

		public void SetData(ProductData objData)
		{
			// The listener is added before the data is set. The earlier item's listener goes first
			// when the row is set again, and OnDestroy removes the current one.
			if (m_objProductData != null)
			{
				RemoveEventListener_ChangeItemAmount(m_objProductData.ItemData.ID);
			}
			AddEventListener_ChangeItemAmount(objData.ItemData.ID);

			m_objProductData = objData;
			SetData(objData.ItemData.ID, objData.DisplayString);
			SetStateString();
		}

		private void SetData(int nItemID, string strName)
		{
			// The icon is looked up by the item ID, not by the product ID.
			i_imgIcon.sprite = ResourceManager.Instance.GetIcon(nItemID);
			i_txtName.text = strName;
			SetPrice();
		}

		private void SetStateString()
		{
			// itemID에 따라 state 텍스트에 무슨 String이 들어가야하는지가 다르다.
			string strState = string.Empty;

			int nItemID = m_objProductData.ItemData.ID;
			switch (nItemID)
			{
			    // The random item box shows a fixed localized description. Every other item passes
			    // the localized phrase to string.Format together with the count currently held in
			    // the inventory.
			    case (int)ITEM_PREDEFINED_ID.RANDOM_ITEM_BOX:
				{
                    strState = LocalizationManager.Instance.GetPhrase("UI", "SHOP_ITEM_DESCRIPTION_RANDOM_BOX").Text;
				}
					break;
				default:
				{
					string strRemain = LocalizationManager.Instance.GetPhrase("UI", "SHOP_ITEM_DESCRIPTION_REMAIN_COUNT").Text;
					strState = string.Format(strRemain, Inventory.Instance.GetItem(m_objProductData.ItemData.ID).Count);		
				}
					break;
			}

			i_txtState.text = strState;
		}

		private void AddEventListener_ChangeItemAmount(int nItemID)
		{
			Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, nItemID, OnChange_ItemAmount);
			Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, nItemID, OnChange_ItemAmount);
		}

		private void RemoveEventListener_ChangeItemAmount(int nItemID)
		{
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, nItemID, OnChange_ItemAmount);
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, nItemID, OnChange_ItemAmount);
		}

		void OnDestroy()
		{
			if (m_objProductData != null)
			{
				RemoveEventListener_ChangeItemAmount(m_objProductData.ItemData.ID);
			}
		}

		public void OnChange_ItemAmount(Item objItem, long lCountDelta)
		{
			// Both event types land here. The change arguments are ignored and the count is read
			// again from the inventory.
			SetStateString();
		}
	}
}

/*
 * Shows how many ride items the inventory holds, as "x" followed by the count. Awake registers one
 * handler for the item's add and consume events, and OnDestroy removes both, so the label redraws
 * whenever the count changes while the component exists. Start draws the first value.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.sound;
using tangent.tomrun.coc;
using tangent.tomrun.event2;
using tangent.tomrun.item;
using tangent.tomrun.sn;
using tangent.tomrun.stage;
using tangent.tomrun.ui;
using tangent.tomrun.ui.popup;
using tangent.tomrun.resource;
using tangent.tomrun.util;


namespace tangent.tomrun.ui.lobby.main {
	public class Vehicle : MonoBehaviour
	{
		public Text i_txtVehicleAmount;

		void Awake() {
			Inventory objInven = Inventory.Instance;
			objInven.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeVehicleAmount);
			objInven.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeVehicleAmount);
		}

		void OnDestroy() {
			Inventory objInven = Inventory.Instance;
			// Removal mirrors the two Awake registrations, with the same event types, item ID and
			// handler.
			objInven.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeVehicleAmount);
			objInven.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeVehicleAmount);
		}

		// Use this for initialization
		void Start () {
			UpdateUI_VehicleAmount();
		}
	
		public void OnChangeVehicleAmount(Item objItem, long lCountDelta) {
			UpdateUI_VehicleAmount();
		}

		void UpdateUI_VehicleAmount() {
			long lVehicleAmount = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.T_USE_RIDE);
			// A count of 3 shows as "x3".
			string strVehicleAmount = string.Format("x{0}", lVehicleAmount);
			i_txtVehicleAmount.text = strVehicleAmount;
		}
	}
}

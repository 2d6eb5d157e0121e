/*
 * Top bar showing three inventory counts: peanuts in the label named Dia, coins, and T_USE_RIDE
 * items in the label named Wing. Awake registers an ADD and a CONSUME listener for each item, six
 * in all, and OnDestroy removes the same six with the same handlers, so each label follows changes
 * for the object's whole life, even while it is disabled. OnEnable also redraws all three labels
 * and applies the plus-button flag. The two click handlers open the store popup on different
 * pages.
 */
using UnityEngine;
using tangent.tomrun.ui.popup;
using UnityEngine.UI;
using tangent.tomrun.item;
using tangent.gamelib;

namespace tangent.tomrun.ui.common
{
    public class UITopInfo : MonoBehaviour
    {
        public Text i_txtDia;
        public Text i_txtCoin;
        public Text i_txtWing;
        public Button i_btnPlus;
        public GameObject i_objPlusIcon;
        public bool i_bPlusButton = true;

        private void Awake()
        {
            Inventory.Instance.EventManager.AddListener(
                    InventoryEventType.ADD,
                    ITEM_PREDEFINED_ID.COIN,
                    OnChangeCoinAmount);
            Inventory.Instance.EventManager.AddListener(
                    InventoryEventType.CONSUME,
                    ITEM_PREDEFINED_ID.COIN,
                    OnChangeCoinAmount);

            // PEANUT changes are routed to the Dia label.
            Inventory.Instance.EventManager.AddListener(
                InventoryEventType.ADD,
                ITEM_PREDEFINED_ID.PEANUT,
                OnChangeDiaAmount);
            Inventory.Instance.EventManager.AddListener(
                InventoryEventType.CONSUME,
                ITEM_PREDEFINED_ID.PEANUT,
                OnChangeDiaAmount);

            Inventory.Instance.EventManager.AddListener(
                InventoryEventType.ADD,
                ITEM_PREDEFINED_ID.T_USE_RIDE,
                OnChangeWingAmount);
            Inventory.Instance.EventManager.AddListener(
                InventoryEventType.CONSUME,
                ITEM_PREDEFINED_ID.T_USE_RIDE,
                OnChangeWingAmount);
        }

        private void OnDestroy()
        {
            // Each removal mirrors one registration in Awake by event type, item ID and handler.
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.COIN, OnChangeCoinAmount);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.COIN, OnChangeCoinAmount);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.PEANUT, OnChangeDiaAmount);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.PEANUT, OnChangeDiaAmount);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeWingAmount);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_USE_RIDE, OnChangeWingAmount);
        }

        private void OnEnable()
        {
            UpdateUI_Dia();
            UpdateUI_Coin();
            UpdateUI_Wing();
            // i_bPlusButton both blocks the button and hides its icon; it is read only when the
            // object is enabled.
            i_btnPlus.interactable = i_bPlusButton;
            i_objPlusIcon.SetActive(i_bPlusButton);
        }

        /// <summary>
        /// The delta is not used; rereading the whole count keeps the label exact whatever order
        /// the events arrive in.
        /// </summary>
        public void OnChangeCoinAmount(Item objItem, long lCountDelta)
        {
            UpdateUI_Coin();
        }

        public void OnChangeDiaAmount(Item objItem, long lCountDelta)
        {
            UpdateUI_Dia();
        }
        public void OnChangeWingAmount(Item objItem, long lCountDelta)
        {
            UpdateUI_Wing();
        }
        private void UpdateUI_Dia()
        {
            long lCountHave = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT);
            i_txtDia.text = lCountHave.ToString();
        }

        private void UpdateUI_Coin()
        {
            long lCountHave = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN);
            i_txtCoin.text = lCountHave.ToString();
        }
        private void UpdateUI_Wing()
        {
            long lCountHave = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.T_USE_RIDE);
            i_txtWing.text = lCountHave.ToString();
        }

        public void OnClick_InApp()
        {
            // Index 1 here and 0 in OnClick_Boosts pick different store pages; the second argument
            // is true in both.
            PopupManager.Instance.i_objStore.Open(1, true);
        }

        public void OnClick_Boosts()
        {
            PopupManager.Instance.i_objStore.Open(0, true);
        }

    }
}

/*
 * Shows the player's coin and peanut counts as text and keeps them current. Awake subscribes a
 * handler to the inventory ADD and CONSUME events for each of the two item IDs, and OnDestroy
 * removes the same four, so the labels follow changes for the object's whole life, even while it
 * is disabled. OnEnable also rereads both counts and applies the plus-button flag.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.item;
using tangent.gamelib;

namespace tangent.tomrun.ui.common
{
    public class Asset : MonoBehaviour
    {
        public Text i_txtKey;
        public Text i_txtCoin;
        public Button i_btnPlus;
        public GameObject i_objPlusIcon;
        public bool i_bPlusButton = true;

        private void Awake()
        {
            // Each item needs two listeners, one per event type, so a gain and a spend both
            // refresh the label.
            Inventory.Instance.EventManager.AddListener(
                    InventoryEventType.ADD,
                    ITEM_PREDEFINED_ID.COIN,
                    OnChangeCoinAmount);
            Inventory.Instance.EventManager.AddListener(
                    InventoryEventType.CONSUME,
                    ITEM_PREDEFINED_ID.COIN,
                    OnChangeCoinAmount);

            Inventory.Instance.EventManager.AddListener(
                InventoryEventType.ADD,
                ITEM_PREDEFINED_ID.PEANUT,
                OnChangeKeyAmount);
            Inventory.Instance.EventManager.AddListener(
                InventoryEventType.CONSUME,
                ITEM_PREDEFINED_ID.PEANUT,
                OnChangeKeyAmount);
        }

        private void OnDestroy()
        {
            // Each removal mirrors one registration in Awake by event type, item ID and handler.
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.COIN, OnChangeCoinAmount);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.COIN, OnChangeCoinAmount);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.PEANUT, OnChangeKeyAmount);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.PEANUT, OnChangeKeyAmount);
        }

        private void OnEnable()
        {
            UpdateUI_Key();
            UpdateUI_Coin();
            // The single flag both disables the button and hides its icon; it is read only when
            // the object is enabled.
            i_btnPlus.interactable = i_bPlusButton;
            i_objPlusIcon.SetActive(i_bPlusButton);
        }

        /// <summary>
        /// The delta is not used; the handler rereads the full count, so the label shows the
        /// inventory total whatever order the events arrive in.
        /// </summary>
        public void OnChangeCoinAmount(Item objItem, long lCountDelta)
        {
            UpdateUI_Coin();
        }

        public void OnChangeKeyAmount(Item objItem, long lCountDelta)
        {
            UpdateUI_Key();
        }

        private void UpdateUI_Key()
        {
            // Peanut counts go to the label named Key.
            long lCountHave = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT);
            i_txtKey.text = lCountHave.ToString();
        }

        private void UpdateUI_Coin()
        {
            long lCountHave = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN);
            i_txtCoin.text = lCountHave.ToString();
        }

        public void OnClick_Plus()
        {
        }
    }


}

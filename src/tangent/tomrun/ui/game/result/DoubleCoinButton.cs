/*
 * Keeps the result screen's double-coin purchase button in step with the inventory. When the
 * player owns at least one COIN_2X_OBTAIN item, the button is hidden and a disabled marker is
 * shown instead. The check runs each time the object is enabled and whenever that item is added,
 * and the listener is removed on destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.game.result
{
    public class DoubleCoinButton : MonoBehaviour
    {
        public Button i_btnDoubleCoin;
        public GameObject i_objDisable;

        void Awake()
        {
            Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.COIN_2X_OBTAIN, OnPurchaseDoubleCoinItem);
        }

        private void OnDestroy()
        {
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.COIN_2X_OBTAIN, OnPurchaseDoubleCoinItem);
        }

        private void OnEnable()
        {
            Check();
        }

        void OnPurchaseDoubleCoinItem(Item objItem, long lCount)
        {
            Check();
        }

        void Check()
        {
            bool enable = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN_2X_OBTAIN) > 0;
            // When enable is true, the item is owned, so the button is turned off.
            i_btnDoubleCoin.interactable = !enable;
            i_btnDoubleCoin.gameObject.SetActive(!enable);
            i_objDisable.SetActive(enable);
        }
    }
}

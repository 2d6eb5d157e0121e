/*
 * Shows the player's level as the inventory count of the score-multiplier item, refreshed at Start
 * and on every add event for that item.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.lobby.main
{
    public class Level : MonoBehaviour
    {
        public Text i_txtLevel;

        void Awake()
        {
            // Subscribed in Awake and removed in OnDestroy, so the listener lasts exactly as long
            // as this object.
            Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, OnChangeScoreMultiplier);
        }

        void OnDestroy()
        {
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, OnChangeScoreMultiplier);
        }

        void Start()
        {
            UpdateUI_Level();
        }

        public void OnChangeScoreMultiplier(Item objItem, long lCountDelta)
        {
            UpdateUI_Level();
        }

        private void UpdateUI_Level()
        {
            long level =  Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE);
            // Rich text: a count of 7 renders as a white "Lv." followed by 7 in the text's own
            // color.
            string strTarget = string.Format("<color=white>Lv.</color>{0}", level);

            i_txtLevel.text = strTarget;
        }
    }
}

/*
 * Shows a notification for a finished daily mission with the reward item's icon and count.
 * CreateTopNotificationData keeps this popup and the reward data in a nested data object. Nothing
 * on screen changes until that object's SetData() runs, which fills the icon and text and returns
 * this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
    public class CompleteDailyMission : TopNotification
    {
        public Image i_imgIcon;
        public Text i_txtCount;

        #region Popup Data
        /// <summary>
        /// Holds the popup and the reward until SetData() applies them.
        /// </summary>
        class TopNotificationData_CompleteDailyMission : TopNotificationData
        {
            CompleteDailyMission m_objNotificationPopup;

            DailyMissionRewardData m_objRewardData;

            public TopNotificationData_CompleteDailyMission(CompleteDailyMission objNotificationPopup, DailyMissionRewardData objRewardData)
            {
                m_objNotificationPopup = objNotificationPopup;

                m_objRewardData = objRewardData;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_objRewardData);

                return m_objNotificationPopup;
            }
        }

        public TopNotificationData CreateTopNotificationData(DailyMissionRewardData objRewardData)
        {
            return new TopNotificationData_CompleteDailyMission(this, objRewardData);
        }

        #endregion

        public void SetData(DailyMissionRewardData objRewardData)
        {
            // RewardItemID holds an enum member name. Enum.Parse throws if it matches no
            // ITEM_PREDEFINED_ID member, and the icon comes from that item's data.
            ITEM_PREDEFINED_ID eItemID = (ITEM_PREDEFINED_ID)System.Enum.Parse(typeof(ITEM_PREDEFINED_ID), objRewardData.RewardItemID);

            i_imgIcon.sprite = ItemDataManager.Instance.GetById(eItemID).IconSprite;
            i_txtCount.text = objRewardData.RewardItemCount.ToString();
        }
    }
}

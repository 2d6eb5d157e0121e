/*
 * Shows a notification for a received item with its icon and count. The nested data object keeps
 * the item id and count. Its SetData() looks up the icon, writes both values to the popup and
 * returns it.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
    public class ReceiveReward : TopNotification
    {
        public Image i_imgIcon;
        public Text i_txtCount;

        #region Popup Data
        class TopNotificationData_ReceiveReward : TopNotificationData
        {
            ReceiveReward m_objNotificationPopup;

            ITEM_PREDEFINED_ID m_eItemID;
            int m_nCount;

            public TopNotificationData_ReceiveReward(ReceiveReward objNotificationPopup, ITEM_PREDEFINED_ID eItemID, int nCount)
            {
                m_objNotificationPopup = objNotificationPopup;

                m_eItemID = eItemID;
                m_nCount = nCount;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_eItemID, m_nCount);

                return m_objNotificationPopup;
            }
        }

        public TopNotificationData CreateTopNotificationData(ITEM_PREDEFINED_ID eItemID, int nCount)
        {
            return new TopNotificationData_ReceiveReward(this, eItemID, nCount);
        }

        #endregion

        public void SetData(ITEM_PREDEFINED_ID eItemID, int nCount)
        {
            // The icon is looked up when the data is applied, not when it is created, so it
            // reflects the item data at display time.
            i_imgIcon.sprite = ItemDataManager.Instance.GetById(eItemID).IconSprite;
            i_txtCount.text = nCount.ToString();
        }
    }
}

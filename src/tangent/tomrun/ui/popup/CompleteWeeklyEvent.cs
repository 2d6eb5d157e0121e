/*
 * Shows a weekly event completion notification with the weekly event item's icon. The sprite is
 * looked up once, when CreateTopNotificationData builds the nested data object. It is applied to
 * the image when that object's SetData() runs.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
    public class CompleteWeeklyEvent : TopNotification
    {
        public Image i_imgIcon;

        #region Popup Data

        class TopNotificationData_CompleteWeeklyEvent : TopNotificationData
        {
            CompleteWeeklyEvent m_objNotificationPopup;

            Sprite m_sprIcon;

            public TopNotificationData_CompleteWeeklyEvent(CompleteWeeklyEvent objNotificationPopup, Sprite sprIcon)
            {
                m_objNotificationPopup = objNotificationPopup;

                m_sprIcon = sprIcon;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_sprIcon);

                return m_objNotificationPopup;
            }
        }

        public TopNotificationData CreateTopNotificationData()
        {
            // A fixed item id means this popup takes no arguments. A change to that item's icon
            // after creation does not reach data objects already made.
            var materialSprite = ItemDataManager.Instance.GetById(ITEM_PREDEFINED_ID.WEEKLY_EVENT_ITEM).IconSprite;
            return new TopNotificationData_CompleteWeeklyEvent(this, materialSprite);
        }

        #endregion

        public void SetData(Sprite sprIcon)
        {
            i_imgIcon.sprite = sprIcon;
        }
    }
}

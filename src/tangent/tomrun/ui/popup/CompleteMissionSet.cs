/*
 * Shows a notification for a completed mission set with a multiplier and a key count. The nested
 * data object keeps both numbers from creation time. It writes them to the texts only when its
 * SetData() runs, and then returns this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
    public class CompleteMissionSet : TopNotification
    {
        public Text i_txtMultiplier;
        public Text i_txtKey;

        #region Popup Data
        class TopNotificationData_CompleteMissionSet : TopNotificationData
        {
            CompleteMissionSet m_objNotificationPopup;

            long m_lMultiplier;
            long m_lKey;

            public TopNotificationData_CompleteMissionSet(CompleteMissionSet objNotificationPopup, long lMultiplier, long lKey)
            {
                m_objNotificationPopup = objNotificationPopup;

                m_lMultiplier = lMultiplier;
                m_lKey = lKey;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_lMultiplier, m_lKey);

                return m_objNotificationPopup;
            }
        }

        public TopNotificationData CreateTopNotificationData(long lMultiplier, long lKey)
        {
            return new TopNotificationData_CompleteMissionSet(this, lMultiplier, lKey);
        }

        #endregion

        public void SetData(long lMultiplier, long lKey)
        {
            // Both values get an "x" prefix, so a multiplier of 3 shows as "x3" and a key count of
            // 1 as "x1".
            i_txtMultiplier.text = $"x{lMultiplier.ToString()}";
            i_txtKey.text = $"x{lKey.ToString()}";
        }
    }
}

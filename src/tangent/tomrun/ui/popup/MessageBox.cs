/*
 * Shows a notification with a single free-text message. CreateTopNotificationData stores the
 * string in a nested data object. That object's SetData() writes it to the label and returns this
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
    public class MessageBox : TopNotification
    {
        public Text i_txtMessage;

        #region Popup Data
        class TopNotificationData_MessageBox : TopNotificationData
        {
            MessageBox m_objNotificationPopup;

            string m_strMessage;

            public TopNotificationData_MessageBox(MessageBox objNotificationPopup, string strMessage)
            {
                m_objNotificationPopup = objNotificationPopup;

                m_strMessage = strMessage;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_strMessage);

                return m_objNotificationPopup;
            }
        }

        public TopNotificationData CreateTopNotificationData(string strMessage)
        {
            return new TopNotificationData_MessageBox(this, strMessage);
        }

        #endregion

        public void SetData(string strMessage)
        {
            // The text is used as given, with no localization applied here.
            i_txtMessage.text = strMessage;
        }
    }
}

/*
 * Shows a notification carrying the text of a completed sub-mission. CreateTopNotificationData
 * keeps the string in a nested data object. That object's SetData() writes it to the label and
 * returns this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
    public class CompleteSubMission : TopNotification
    {
        public Text i_txtSubMission;

        #region Popup Data
        class TopNotificationData_CompleteSubMission : TopNotificationData
        {
            CompleteSubMission m_objNotificationPopup;

            string m_strSubMission;

            public TopNotificationData_CompleteSubMission(CompleteSubMission objNotificationPopup, string strSubMission)
            {
                m_objNotificationPopup = objNotificationPopup;

                m_strSubMission = strSubMission;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_strSubMission);

                return m_objNotificationPopup;
            }
        }

        public TopNotificationData CreateTopNotificationData(string strSubMission)
        {
            return new TopNotificationData_CompleteSubMission(this, strSubMission);
        }

        #endregion

        public void SetData(string strSubMission)
        {
            // The string is shown exactly as passed, with no lookup or formatting here.
            i_txtSubMission.text = strSubMission;
        }
    }
}

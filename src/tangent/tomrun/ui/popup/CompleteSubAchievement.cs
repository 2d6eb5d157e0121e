/*
 * Shows a notification for a finished sub-achievement with its name and icon.
 * CreateTopNotificationData resolves the name and sprite from the Achievement at once, so the data
 * object carries finished values. Its SetData() only copies them onto the text and image before
 * returning this popup.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
    public class CompleteSubAchievement : TopNotification
    {
        public Text i_txtName;
        public Image i_imgIcon;

        #region Popup Data
        class TopNotificationData_CompleteSubAchievement : TopNotificationData
        {
            CompleteSubAchievement m_objNotificationPopup;

            string m_strName;
            Sprite m_sprIcon;

            public TopNotificationData_CompleteSubAchievement(CompleteSubAchievement objNotificationPopup, string strName, Sprite sprIcon)
            {
                m_objNotificationPopup = objNotificationPopup;

                m_strName = strName;
                m_sprIcon = sprIcon;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.SetData(m_strName, m_sprIcon);

                return m_objNotificationPopup;
            }
        }

        public TopNotificationData CreateTopNotificationData(Achievement objAchievement, int nSubIndex)
        {
            string strName = objAchievement.DisplayString;
            // nSubIndex selects which sub-achievement icon is used, while the name is the
            // achievement's DisplayString for every index.
            Sprite sprIcon = objAchievement.GetSubAchievementIconSprite(nSubIndex);

            return new TopNotificationData_CompleteSubAchievement(this, strName, sprIcon);
        }

        #endregion

        public void SetData(string strName, Sprite sprIcon)
        {
            i_txtName.text = strName;

            i_imgIcon.sprite = sprIcon;
        }
    }
}

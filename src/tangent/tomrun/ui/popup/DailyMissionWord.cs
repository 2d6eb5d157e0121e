/*
 * Displays the current daily mission word as one Text per letter, with obtained letters in yellow
 * and the rest in white. The data object reads the word and obtained count from
 * DailyMissionDataManager when created, and its SetData() calls ObtainOneLetter. ObtainOneLetter
 * rebuilds the whole grid when the word differs from the one last drawn and otherwise recolors
 * only the newest letter. m_strWord and m_nObtainCount hold what was last drawn.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.gamelib;

namespace tangent.tomrun.ui.popup
{
    public class DailyMissionWord : TopNotification
    {
        public GridLayoutGroup i_objGrid;
        public GameObject i_objLetterText;

        /// <summary>
        /// Starts empty, so the first ObtainOneLetter with a non-empty word takes the full rebuild
        /// path.
        /// </summary>
        string m_strWord = string.Empty;
        int m_nObtainCount;

        #region Popup Data

        class TopNotificationData_ObtainOneLetter : TopNotificationData
        {
            DailyMissionWord m_objNotificationPopup;

            string m_strDailyMissionWord;
            int m_nObtainCount;

            public TopNotificationData_ObtainOneLetter(DailyMissionWord objNotificationPopup, string strDailyMissionWord, int nObtainCount)
            {
                m_objNotificationPopup = objNotificationPopup;

                m_strDailyMissionWord = strDailyMissionWord;
                m_nObtainCount = nObtainCount;
            }

            public override TopNotification SetData()
            {
                m_objNotificationPopup.ObtainOneLetter(m_strDailyMissionWord, m_nObtainCount);

                return m_objNotificationPopup;
            }
        }

        public TopNotificationData CreateTopNotificationData()
        {
            // Both values are read now, not when the popup is shown.
            string strDailyMissionWord = DailyMissionDataManager.Instance.CurrentMissionWord;
            int nObtainCount = DailyMissionDataManager.Instance.ObtainLetterCount;

            return new TopNotificationData_ObtainOneLetter(this, strDailyMissionWord, nObtainCount);
        }

        #endregion

        public void SetData(string strDailyMissionWord, int nObtainCount)
        {
            GameObjectTool.RemoveAllChild(i_objGrid.transform);

            m_strWord = strDailyMissionWord;
            m_nObtainCount = nObtainCount;

            int nIndex = 0;
            foreach (char letter in m_strWord)
            {
                string strLetter = letter.ToString();

                GameObject objLetter = GameObjectTool.CreateAndAttach(i_objLetterText, i_objGrid.transform, true);
                Text txtLetter = objLetter.GetComponent<Text>();

                txtLetter.text = strLetter;

                // Positions below the count are obtained: for "WORD" with a count of 2, W and O
                // are yellow and R and D are white.
                Color color = nIndex < m_nObtainCount ? Color.yellow : Color.white;
                txtLetter.color = color;

                ++nIndex;
            }
        }

        public void ObtainOneLetter(string strDailyMissionWord, int nObtainCount)
        {
            if (strDailyMissionWord != m_strWord)
            {
                SetData(strDailyMissionWord, nObtainCount);

                return;
            }

            // Assumes the count grew by one since the last draw, so with a count of 3 only the
            // child at index 2 turns yellow and earlier letters keep their colors. Grid child
            // order must match letter order, as SetData creates them.
            m_nObtainCount = nObtainCount;

            Text txtLetter = i_objGrid.transform.GetChild(m_nObtainCount - 1).GetComponent<Text>();

            txtLetter.color = Color.yellow;
        }
    }
}

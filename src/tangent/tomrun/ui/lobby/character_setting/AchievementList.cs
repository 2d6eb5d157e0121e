/*
 * Builds one AchievementItem per achievement the first time the list is enabled; later enables
 * only refresh those rows. After either path, fully rewarded rows are moved to the bottom.
 */
using UnityEngine;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.tomrun.data;

namespace tangent.tomrun.ui.lobby.character_setting
{
    public class AchievementList : MonoBehaviour
    {
        public Transform i_tfmItemHolder;
        public GameObject i_objItem;

        /// <summary>
        /// False until the first OnEnable has built the rows into m_aItemUI.
        /// </summary>
        private bool m_bInit;
        private AchievementItem[] m_aItemUI;

        private void OnEnable()
        {
            if (m_bInit == false)
            {
                this.Init();
                m_bInit = true;
            }
            else
            {
                this.UpdateUI();
            }

            // Runs after the build or the refresh, so completed rows end up below any rows placed
            // after them during that pass.
            this.MoveCompleteItemToLast();
        }

        private void Init()
        {
            // 만들어져있는 리스트를 제거한다.
            GameObjectTool.RemoveAllChild(this.i_tfmItemHolder);

            Achievement[] aAchievementData = AchievementManager.Instance.AllAchievementList;
            // One slot per achievement, filled in the same order as the data array.
            this.m_aItemUI = new AchievementItem[aAchievementData.Length];

            int nIndex = 0;
            foreach (Achievement objData in aAchievementData)
            {
                GameObject objItem = GameObjectTool.CreateAndAttach(this.i_objItem, this.i_tfmItemHolder);
                AchievementItem achievementItem = objItem.GetComponent<AchievementItem>();
                achievementItem.SetData(objData);

                this.m_aItemUI[nIndex] = achievementItem;
                ++nIndex;
            }
        }

        private void UpdateUI()
        {
            foreach (AchievementItem itemUI in this.m_aItemUI)
            {
                itemUI.UpdateData();
            }
        }

        private void MoveCompleteItemToLast()
        {
            foreach (AchievementItem itemUI in this.m_aItemUI)
            {
                if (itemUI.IsAllComplete())
                {
                    itemUI.transform.SetAsLastSibling();
                }
            }
        }
    }
}

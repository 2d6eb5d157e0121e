/*
 * Shows one achievement row: name, description of the current sub-achievement, icon, stars for
 * rewards already collected, progress, and a collect button. UpdateData picks the current
 * sub-achievement and reorders the row, putting rows that wait for collection first and fully
 * rewarded rows last. OnClick_Reward collects the reward, refreshes the row, then opens the reward
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using tangent.tomrun.ui.popup;

namespace tangent.tomrun.ui.lobby.character_setting
{
    public class AchievementItem : MonoBehaviour
    {
        public Image i_imgCurrentIcon;
        public Image[] i_imgStarOnIcon;
        public Text i_txtName;
        public Text i_txtDescription;

        public Image i_imgProgressBar;
        public Text i_txtProgress;
        public Text i_txtKeyCount;

        public GameObject i_objStarList;
        public GameObject i_objProgress;

        public Button i_btnCollect;
        public GameObject i_objReward;

        private Achievement m_objData;
        /// <summary>
        /// Index of the sub-achievement shown: the next one without a reward, or the last one once
        /// every reward is given.
        /// </summary>
        private int m_nCurrentSubDataIndex;


        public void SetData(Achievement objData)
        {
            this.m_objData = objData;
            this.UpdateData();
        }

        public bool IsAllComplete()
        {
            return this.m_objData.IsAllSubAchievementRewardProvided;
        }

        public void UpdateData()
        {
            this.i_txtName.text = this.m_objData.DisplayString;

            // Collect
            if (IsAllComplete())
            {
                this.m_nCurrentSubDataIndex = this.m_objData.SubAchievementCount - 1;

                // 리스트의 가장 아래로 이동시킨다.
                this.transform.SetAsLastSibling();

                this.ChangeItemText(new Color(83.0f / 255.0f, 103.0f / 255.0f, 112.0f / 255.0f));
                this.SetLayout(true);
            }
            else
            {
                // Rewards are given in order, so the number given so far is the index of the next
                // one; after two rewards this is index 2.
                this.m_nCurrentSubDataIndex = this.m_objData.SubAchievementRewardProvidedCount;
                SubAchievement objSubData = this.m_objData.GetSubAchievement(this.m_nCurrentSubDataIndex);
                this.i_txtKeyCount.text = string.Format("x{0}", objSubData.RewardCount);

                // Progress of 3 out of 10 gives a fill of 0.3 and "30%"; the cast truncates, so
                // 0.999 shows as 99%.
                float fProgress = (float)objSubData.ProgressCount / (float)objSubData.CompleteCount;
                this.i_imgProgressBar.fillAmount = fProgress;
                this.i_txtProgress.text = string.Format("{0}%", (int)(fProgress * 100));

                // A row waits for collection when the sub-achievement is complete but not yet
                // rewarded; such rows move to the top and get an interactable collect button.
                bool bWaitForCollect = (objSubData.IsComplete == true) && (this.m_objData.isRewardProvided(objSubData.Index) == false);
                if (bWaitForCollect == true)
                {
                    this.transform.SetAsFirstSibling();
                }

                this.ChangeItemText(new Color(24.0f / 255.0f, 122.0f / 255.0f, 164.0f / 255.0f));
                this.SetLayout(false, bWaitForCollect);
            }

            this.i_imgCurrentIcon.sprite = this.m_objData.GetSubAchievementIconSprite(this.m_nCurrentSubDataIndex);

            for (int i = 0; i < this.m_objData.SubAchievementCount; ++i)
            {
                // Lights one star per collected reward: with two collected, stars 0 and 1 are on.
                this.i_imgStarOnIcon[i].enabled = (i < this.m_objData.SubAchievementRewardProvidedCount);
            }

            this.i_txtDescription.text = this.m_objData.GetSubAchievementDisplayString(this.m_nCurrentSubDataIndex);
        }

        private void ChangeItemText(Color color)
        {
            this.i_txtName.color = color;
            this.i_txtDescription.color = color;
        }

        private void SetLayout(bool bCompleteAll, bool bCollect = false)
        {
            bool bActive = !bCompleteAll;

            this.i_objProgress.SetActive(bActive);
            // The collect button is usable only when the row is not fully rewarded and a reward is
            // waiting.
            this.i_btnCollect.interactable = ((bActive == true) && (bCollect == true));

            this.i_objReward.SetActive(bActive);
        }

        public void OnClick_Reward()
        {
            // These values are read before ProvideReward because UpdateData then moves the index
            // on; nStar is the star count before this reward.
            string strAchievementName = this.m_objData.DisplayString;
            int nStar = this.m_objData.SubAchievementRewardProvidedCount;
            int nItemID = this.m_objData.RewardItemID;
            int nCount = this.m_objData.GetSubAchievement(this.m_nCurrentSubDataIndex).RewardCount;

            this.m_objData.ProvideReward(this.m_nCurrentSubDataIndex);

            this.UpdateData();

            PopupManager.Instance.i_objAwardReward.Open(strAchievementName, nStar, nItemID, nCount);
        }
    }
}

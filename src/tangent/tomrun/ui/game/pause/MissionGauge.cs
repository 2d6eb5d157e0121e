/*
 * Fills the pause screen's mission gauge each time it is enabled, from the current mission set: a
 * completion percentage text, the gauge fill and the reward count. With no current set, or a set
 * of zero missions, it shows 0% and x0.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using tangent.tomrun.data;
using tangent.tomrun.ui.lobby.mission;
using tangent.gamelib.localization;

namespace tangent.tomrun.ui.game.pause
{
    public class MissionGauge : MonoBehaviour
    {
        public Text i_txtRatio;
        public Image i_imgGauge;
        public Text i_txtReward;

        private void OnEnable()
        {
            SetData();
        }

        void SetData()
        {
            int nSetCount = 0, nCompleteCount = 0;
            float fRatio = 0;

            MissionSet curMissionSet = MissionManager.Instance.CurrentMissionSet;
            long lRewardCount = 0;
            if(curMissionSet != null)
            {
                nSetCount = curMissionSet.Count;
                nCompleteCount = curMissionSet.CompleteCount;
                if (nSetCount != 0)
                {
                    // The cast gives a fractional ratio: 2 of 3 complete is 0.667, which the text
                    // below rounds to 67 and the gauge uses as its fill.
                    fRatio = (float)nCompleteCount / nSetCount;
                }

                lRewardCount = curMissionSet.RewardResultCount;
            }

            string strComplete = LocalizationManager.Instance.GetPhrase("UI", "MISSION_COMPLETE_RATIO").Text;
            strComplete = string.Format(strComplete, (int)Math.Round(fRatio * 100));
            i_txtRatio.text = strComplete; 

            i_imgGauge.fillAmount = fRatio;

            // Reward count stays 0 when there is no current set.
            i_txtReward.text = string.Format("x{0}", lRewardCount);
        }
    }
}

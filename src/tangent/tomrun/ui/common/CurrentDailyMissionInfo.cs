/*
 * Displays the current daily mission: the mission word with its collected letters highlighted, a
 * status line with a countdown, and the reward icon and count. It subscribes to the static
 * DailyMissionDataManager.OnChangeDailyMission event in Awake and unsubscribes in OnDestroy, and
 * redraws all three parts on each change. OnEnable redraws only the word and the reward, because
 * Update rebuilds the description every frame to keep the countdown moving.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using tangent.tomrun.common.chat;
using tangent.tomrun.item;
using System;
using tangent.gamelib.pooling;
using tangent.tomrun.ui.popup;

namespace tangent.tomrun.ui.common
{
    public class CurrentDailyMissionInfo : MonoBehaviour
    {
        public Text i_txtMissionWord;
        public Text i_txtDescription;
        public Image i_imgRewardIcon;
        public Text i_txtRewardCount;

        //캐싱
        private string m_strRemainTime;

        private void Awake()
        {
            // The event is static, so without the matching removal in OnDestroy the handler would
            // still be called after this object is destroyed.
            DailyMissionDataManager.OnChangeDailyMission += OnChangeDailyMission;
        }

        private void OnDestroy()
        {
            DailyMissionDataManager.OnChangeDailyMission -= OnChangeDailyMission;
        }

        public void OnChangeDailyMission()
        {
            UpdateUI_MissionWord();
            UpdateUI_Description();
            UpdateUI_Reward();
        }


        private void OnEnable()
        {
            UpdateUI_MissionWord();
            UpdateUI_Reward();
        }

        private void Update()
        {
            UpdateUI_Description();
        }

        private void UpdateUI_MissionWord()
        {
            string strCurrentMissionWord = DailyMissionDataManager.Instance.CurrentMissionWord;
            int nObtainLetterCount = DailyMissionDataManager.Instance.ObtainLetterCount;
            // Example: word "ABCDE" with 2 letters obtained gives "<color=#FFD800>AB</color>CDE";
            // the count must lie between 0 and the word length, or Substring throws.
            string strHilight = "<color=#FFD800>{0}</color>{1}";
            string strUpdated = string.Format(strHilight,
                strCurrentMissionWord.Substring(0, nObtainLetterCount),
                strCurrentMissionWord.Substring(nObtainLetterCount));

            i_txtMissionWord.text = strUpdated;
        }

        private void UpdateUI_Description()
        {
            string strDescription = string.Empty;

            // 미션 성공한 경우
            if (DailyMissionDataManager.Instance.CurrentMissionSuccess)
            {
                strDescription =
                    LocalizationManager.Instance.GetPhrase("UI", "DAILY_MISSION_TIME_TO_NEXT").Text;
            }
            // 성공하지 못한 경우
            else
            {
                strDescription =
                    LocalizationManager.Instance.GetPhrase("UI", "DAILY_MISSION_REMAIN_TIME").Text;
            }

            TimeSpan time = DailyMissionDataManager.Instance.TimeSpanToExpire();
            // Only Hours, Minutes and Seconds are printed, each padded to two digits, so a span of
            // 1 day 2:03:04 shows as " : 02:03:04".
            m_strRemainTime = string.Format(" : {0:00}:{1:00}:{2:00}", time.Hours, time.Minutes, time.Seconds);
            strDescription += m_strRemainTime;

            i_txtDescription.text = strDescription;
        }

        private void UpdateUI_Reward()
        {
            DailyMissionRewardData rewardData = DailyMissionDataManager.Instance.CurrentRewardData;

            // The icon and the count are each optional; a missing reference skips only that part.
            if (i_imgRewardIcon != null)
            {
                // RewardItemID is a string parsed into ITEM_PREDEFINED_ID by Enum.Parse, which
                // throws on a string it cannot parse.
                i_imgRewardIcon.sprite =
                    ItemDataManager.Instance.GetById((ITEM_PREDEFINED_ID)Enum.Parse(
                        typeof(ITEM_PREDEFINED_ID),
                        rewardData.RewardItemID)).IconSprite;
            }

            if (i_txtRewardCount != null)
            {
                // A reward count of 3 shows as "x3".
                i_txtRewardCount.text = "x" + rewardData.RewardItemCount;
            }
        }
    }
}

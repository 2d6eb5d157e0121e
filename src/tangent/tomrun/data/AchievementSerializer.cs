/*
 * Converts achievement progress to and from one text value stored through PlayerPrefsString under
 * "AchievementProgress". The value starts with the version number, followed by one ';'-prefixed
 * record per achievement. Each record holds the index, the reward-provided count, then each
 * sub-achievement's progress, with -1 for a completed one. Load restores that text into the
 * achievement array, and Save writes the SaveStr of every achievement in array order.
 */
using System;
using System.Linq;
using System.Text;
using tangent.gamelib.util;
using tangent.gamelib.usertask;

namespace tangent.tomrun.data
{
    public class AchievementSerializer
    {
        // 모든 업적을 완료할 시 저장되는 값
        public const int PROGRESS_COUNT_VALUE_FOR_COMPLETE = -1;
        private const string SAVE_TEMPLATE = "{0};{1}";
        
        private const int CURRENT_VERSION = 1;

        private PlayerPrefsString m_ppsSaveData = PlayerPrefsString.Create("AchievementProgress", string.Empty);

        public AchievementSerializer()
        {

        }

        /// <summary>
        /// Example: achievement 2, with one reward given and subs that are complete, at 30 and at
        /// 0, gives ";2,1,-1,30,0". Three-sub achievements take the string.Format path, which
        /// yields the same shape as the loop.
        /// </summary>
        public static string CreateAchievementSaveStr(Achievement _achievement)
        {
            SubAchievement[] subAchievementList = _achievement.SubAchievementList;
            
            if (subAchievementList.Length == 3)
            {
                return string.Format(";{0},{1},{2},{3},{4}", 
                    _achievement.Index, 
                    _achievement.SubAchievementRewardProvidedCount,
                    subAchievementList[0].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLETE : subAchievementList[0].ProgressCount,
                    subAchievementList[1].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLETE : subAchievementList[1].ProgressCount,
                    subAchievementList[2].IsComplete ? PROGRESS_COUNT_VALUE_FOR_COMPLETE : subAchievementList[2].ProgressCount);
            }

            StringBuilder sb = new StringBuilder();
            sb.Append(";" + _achievement.Index.ToString());
            sb.Append("," + _achievement.SubAchievementRewardProvidedCount.ToString());
            // The loop runs to SubAchievementCount while indexing SubAchievementList, so the count
            // must not exceed the list length.
            for (int i = 0; i < _achievement.SubAchievementCount; ++i)
            {
                if (subAchievementList[i].IsComplete)
                {
                    sb.Append("," + PROGRESS_COUNT_VALUE_FOR_COMPLETE);
                }
                else
                {
                    sb.Append("," + subAchievementList[i].ProgressCount.ToString());
                }
            }

            return sb.ToString();
        }

        internal void Save(Achievement[] _achievementList)
        {
            StringBuilder sb = new StringBuilder();
            // The version leads the text, so Load's first ';' piece is "1".
            sb.Append(CURRENT_VERSION.ToString());
            foreach (Achievement achievement in _achievementList)
            {
                sb.Append(achievement.SaveStr);
            }

            m_ppsSaveData.SetValue(sb.ToString());
        }

        internal void Load(Achievement[] _achievementList)
        {
            if (m_ppsSaveData.Value != null && m_ppsSaveData.Value.Length > 0)
            {
                // Piece 0 is the version and each later piece is one achievement record.
                string[] arrStrLineList = m_ppsSaveData.Value.Split(LINE_DELIMITER_CHAR_LIST, StringSplitOptions.RemoveEmptyEntries);
                int version = Convert.ToInt32(arrStrLineList[0]);
                // A save of any other version is ignored, and the achievements keep whatever state
                // they already have.
                if (version == CURRENT_VERSION)
                {
                    Load_Version_1(_achievementList, arrStrLineList);
                }
            }
            else
            {
                // With no saved text every sub-achievement starts at progress 0, incomplete, and
                // no reward counts as given.
                foreach (Achievement achievement in _achievementList)
                {
                    for (int i = 0; i < achievement.SubAchievementList.Length; ++i)
                    {
                        achievement.SubAchievementList[i].UpdateState(0, UserTask.STATE_TYPE.INCOMPLETE);
                    }
                    achievement.ApplySavedData(0, null);
                }
            }
        }

        private void Load_Version_1(Achievement[] _achievementList, string[] _arrStrLineList)
        {
            for (int lineIdx = 1; lineIdx < _arrStrLineList.Length; ++lineIdx)
            {
                int[] arrAchievementSaveInfo = StringUtil.ConvertStrListToIntArray(_arrStrLineList[lineIdx]);
                // The fields are [0] the achievement index into the array, [1] the rewards already
                // provided, and [2] onward one progress value per sub-achievement in order.
                Achievement achievement = _achievementList[arrAchievementSaveInfo[0]];
                for (int subIdx = 0; subIdx < achievement.SubAchievementList.Length; ++subIdx)
                {
                    long nSavedProgressCount = arrAchievementSaveInfo[subIdx + 2];

                    UserTask.STATE_TYPE eState = UserTask.STATE_TYPE.INCOMPLETE;
                    // The value -1 means complete, so progress is restored as the sub's
                    // CompleteCount rather than a stored number.
                    if (nSavedProgressCount == PROGRESS_COUNT_VALUE_FOR_COMPLETE)
                    {
                        nSavedProgressCount = achievement.SubAchievementList[subIdx].CompleteCount;
                        eState = UserTask.STATE_TYPE.COMPLETE;
                    }

                    achievement.SubAchievementList[subIdx].UpdateState(nSavedProgressCount, eState);
                }

                // rewards should be already provided as of version 1, since we save reward-provided count as of version 1.
                achievement.ApplySavedData(arrAchievementSaveInfo[1], ";" + _arrStrLineList[lineIdx]);
            }
        }

        private static char[] LINE_DELIMITER_CHAR_LIST = new char[] { ';' };
    }
}

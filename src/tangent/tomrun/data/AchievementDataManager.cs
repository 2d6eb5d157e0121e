/*
 * Joins two CSV tables, achievement rows and their display strings, into Achievement objects and
 * hands them to AchievementManager. Each setter stores its list and tries a build. The build runs
 * only once both lists are non-null, so the two loaders can finish in either order. After a build
 * the singleton is dropped, so the next Instance access starts a fresh manager holding neither
 * list.
 */
using System.Collections.Generic;
using tangent.gamelib.localization;
using tangent.gamelib.usertask;
using System;

namespace tangent.tomrun.data
{
    /// <summary>
    /// 업적 코어 정보 관리
    /// </summary>
    public class AchievementDataManager
    {
        private static AchievementDataManager s_objSingleton = null;

        // 업적 데이터
        private List<AchievementData> m_achievementDataList;
        // 업적 표기 텍스트 데이터
        private List<DisplayStringCSV> m_achievementStringDataList;

        public AchievementDataManager()
        {
        }

        /// <summary>
        /// 업적 코어 데이터 인스턴스
        /// </summary>
        static public AchievementDataManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new AchievementDataManager();
                }
                return s_objSingleton;
            }
        }

        public void SetAchievementData(List<AchievementData> _achievementDataList)
        {
            m_achievementDataList = _achievementDataList;
            BuildAchievementList();
        }

        public void SetAchievemenStringData(List<DisplayStringCSV> _achievementStringDataList)
        {
            m_achievementStringDataList = _achievementStringDataList;
            BuildAchievementList();
        }

        private void BuildAchievementList()
        {
            if (m_achievementDataList == null || m_achievementStringDataList == null)
            {
                return;
            }

            // Achievement indexes are row positions in the CSV, and the display-string IDs below
            // address achievements by that same position.
            Achievement[] achieveList = new Achievement[m_achievementDataList.Count];

            for (int achievementIdx = 0; achievementIdx < m_achievementDataList.Count; ++achievementIdx)
            {
                AchievementData aData = m_achievementDataList[achievementIdx];
                long[] arrCompleteCountList = aData.GetCompleteCountList();
                int[] arrRewardItemCount = aData.GetRewardItemCountList();
                // There is one sub-achievement per CompleteCountList entry: for "10;50;100" there
                // are three, and RewardItemCountList must supply at least three counts for the
                // lookup below.
                int nSubCount = arrCompleteCountList.Length;
                // EventType holds an enum member name such as LOGIN; Enum.Parse throws on a name
                // the enum lacks.
                int nEventType = (int)(USERTASK_EVENT_TYPE)Enum.Parse(typeof(USERTASK_EVENT_TYPE), aData.EventType);
                HashSet<int> targetItemIDList = UserTaskManager.ParseTargetItemIdList(aData.TargetItemIDList);
                UserTask.PROGRESS_TYPE progressType = UserTaskManager.GetProgressTypeForEvent(nEventType);
                int nResetEventTypeIDList = UserTaskManager.GetResetEventTypeIDList(aData.ResetEventType);
                SubAchievement[] arrSubAchievementList = new SubAchievement[nSubCount];
                for (int subIdx = 0; subIdx < nSubCount; ++subIdx)
                {
                    arrSubAchievementList[subIdx] = new SubAchievement(subIdx, arrCompleteCountList[subIdx],
                        nEventType,
                        targetItemIDList,
                        progressType,
                        nResetEventTypeIDList,
                        arrRewardItemCount[subIdx]
                        );
                }
                achieveList[achievementIdx] = new Achievement(achievementIdx,
                arrSubAchievementList,
                nEventType,
                aData.GetRewardItemID(),
                targetItemIDList,
                progressType,
                nResetEventTypeIDList
                );
            }

            // The current language name must match a SUPPORTED_LANGUAGE_TYPE member, or Enum.Parse
            // throws.
            SUPPORTED_LANGUAGE_TYPE eNativeLanguage = (SUPPORTED_LANGUAGE_TYPE)Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), LocalizationManager.Instance.Language);

            // 업적 표기 데이터 구축
            foreach (DisplayStringCSV str in m_achievementStringDataList)
            {
                // An ID containing 's' names a sub-achievement template: for "3s" the last
                // character is cut, giving achievement 3, while a plain "3" sets that
                // achievement's display string.
                if(str.ID.IndexOf('s') < 0)
                {
                    // sub 가 아닌 경우
                    int nAchievementIdx = Convert.ToInt32(str.ID);
                    achieveList[nAchievementIdx].DisplayString = str.GetStringByLanguage(eNativeLanguage);
                }
                else
                {
                    int nAchievementIdx = Convert.ToInt32(str.ID.Substring(0, str.ID.Length - 1));
                    achieveList[nAchievementIdx].SubAchievementDisplayStringTemplate = str.GetStringByLanguage(eNativeLanguage);
                }
            }

            // AchievementManager restores saved progress into these objects before indexing them.
            AchievementManager.Instance.OnDataLoadComplete(achieveList);
            s_objSingleton = null;
        }
    }
}

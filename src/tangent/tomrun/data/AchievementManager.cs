/*
 * Holds the built achievements and routes game events to them. OnDataLoadComplete stores the
 * array, restores saved progress through AchievementSerializer and builds
 * AchievementProgressEventManager, which indexes the achievements by event type and by reset type.
 * Progress, reset and reset-by-event calls all go through that index, so OnDataLoadComplete must
 * run before any of them. Completed sub-achievements are passed back through
 * HandleCompletedSubAchievement to OnSubAchievementComplete subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using tangent.gamelib.usertask;

namespace tangent.tomrun.data
{

    /// <summary>
    /// Achievement 이벤트 전달 및 채취 정보 관리
    /// </summary>
    public class AchievementManager
    {
        public delegate void OnSubAchievementCompleteDelegate(Achievement _achievement, int _subIndex);
        /// <summary>
        /// Sub 업적 완료의 경우
        /// </summary>
        public event OnSubAchievementCompleteDelegate OnSubAchievementComplete;

        private static AchievementManager s_objSingleton = null;
        private Achievement[] m_achievementList;
        private AchievementProgressEventManager m_progressEventManager;
        private AchievementSerializer m_serializer = new AchievementSerializer();

        public AchievementManager()
        {

        }

        /// <summary>
        /// Achievement 데이터 인스턴스
        /// </summary>
        static public AchievementManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new AchievementManager();
                }
                return s_objSingleton;
            }
        }

        public void DataClear()
        {
            // Dropping the singleton discards the achievements, the index and any
            // OnSubAchievementComplete subscribers; the next Instance stays empty until
            // OnDataLoadComplete runs again.
            s_objSingleton = null;
        }

        /// <summary>
        /// 진행 중인 리스트
        /// </summary>
        public Achievement[] AllAchievementList
        {
            get
            {
                return m_achievementList;
            }
        }


        /// <summary>
        /// 진행 업데이트 이벤트 처리
        /// </summary>
        public void OnProgressEvent(int _eventTypeID, int _itemID, long _progressCount, int _resetEventType = (int)USERTASK_EVENT_TYPE.NONE)
        {
            m_progressEventManager.OnProgressEvent(_eventTypeID, _itemID, _progressCount, _resetEventType);
        }

        /// <summary>
        /// 업적 리셋 이벤트 처리
        /// </summary>
        public void OnResetEvnet(int _resetEventType)
        {
            m_progressEventManager.OnResetEvnet(_resetEventType);
        }

        /// <summary>
        /// 캐릭터 모델 교체 등으로 실제 아이템이 사용되지 않는다면 이벤트 타입에 맞는 업적 초기화
        /// </summary>
        public void ResetProgressByEventType(int _eventTypeID, int _itemID)
        {
            m_progressEventManager.ResetProgressByEventType(_eventTypeID, _itemID);
        }

        public void OnDataLoadComplete(Achievement[] _achievementList)
        {
            m_achievementList = _achievementList;
            // Saved progress is applied before the index is built, so the first event already
            // works on the restored values.
            m_serializer.Load(m_achievementList);
            m_progressEventManager = new AchievementProgressEventManager(m_achievementList);
        }

        public void HandleCompletedSubAchievement(Achievement _achievement, int _subIndex)
        {
            if (OnSubAchievementComplete != null)
            {
                OnSubAchievementComplete(_achievement, _subIndex);
            }
        }

        public void Save()
        {
            // Writes every achievement, not only the changed ones.
            m_serializer.Save(m_achievementList);
        }

        /// <summary>
        /// Holds two lookup tables built once from the achievement array: a list per event type ID
        /// and a list per reset type value, so an event visits only the achievements it can affect.
        /// </summary>
        private class AchievementProgressEventManager
        {
            private List<List<Achievement>> m_achievementListByEvnetTypeId = new List<List<Achievement>>();
            private Dictionary<int, List<Achievement>> m_achievementListByResetEventTypeID = new Dictionary<int, List<Achievement>>();

            public AchievementProgressEventManager(Achievement[] _achievementList)
            {
                var resetEventTypeArr = Enum.GetValues(typeof(USERTASK_RESET_EVENT_TYPE)).Cast<USERTASK_RESET_EVENT_TYPE>();

                // Makes one list for each event type ID from 0 up to MAX minus 1; an achievement
                // whose eventTypeID falls outside that range throws when it is added below.
                for (int i = 0; i < (int)USERTASK_EVENT_TYPE.MAX; ++i)
                {
                    m_achievementListByEvnetTypeId.Add(new List<Achievement>());
                }

                // Every reset type except NONE and MAX gets a list, even an empty one, so lookups
                // by those values find a key.
                foreach (USERTASK_RESET_EVENT_TYPE resetEventType in resetEventTypeArr)
                {
                    if (resetEventType != USERTASK_RESET_EVENT_TYPE.NONE && resetEventType != USERTASK_RESET_EVENT_TYPE.MAX)
                    {
                        m_achievementListByResetEventTypeID[(int)resetEventType] = new List<Achievement>();
                    }
                }

                foreach (Achievement achievement in _achievementList)
                {
                    m_achievementListByEvnetTypeId[achievement.eventTypeID].Add(achievement);

                    // ResetEventTypeIDList is a bit mask: with value 6, the achievement joins the
                    // lists of reset types whose values are 2 and 4, since 6 & 2 and 6 & 4 are
                    // non-zero.
                    if (achievement.ResetEventTypeIDList > 0)
                    {
                        foreach (USERTASK_RESET_EVENT_TYPE resetEventType in resetEventTypeArr)
                        {
                            if (resetEventType != USERTASK_RESET_EVENT_TYPE.NONE && resetEventType != USERTASK_RESET_EVENT_TYPE.MAX && (achievement.ResetEventTypeIDList & (int)resetEventType) > 0)
                            {
                                m_achievementListByResetEventTypeID[(int)resetEventType].Add(achievement);
                            }
                        }
                    }
                }
            }

            public void OnProgressEvent(int _eventTypeID, int _itemID, long _progressCount, int _resetEventTypeID)
            {
                bool bSaveNeeded = false;
                // Indexing by event type throws for an ID outside 0 to MAX minus 1.
                List<Achievement> achievementListForEventType = m_achievementListByEvnetTypeId[_eventTypeID];
                foreach (Achievement achievement in achievementListForEventType)
                {
                    if (achievement.OnProgressEvent(_eventTypeID, _itemID, _progressCount))
                    {
                        bSaveNeeded = true;
                    }
                }

                if (_resetEventTypeID != (int)USERTASK_EVENT_TYPE.NONE)
                {
                    // The reset is applied without its own save, so at most one save happens for
                    // the whole event.
                    if (OnResetEvnet(_resetEventTypeID, false))
                    {
                        bSaveNeeded = true;
                    }
                }
                if (bSaveNeeded)
                {
                    // Saves through AchievementManager.Instance only when an achievement reported
                    // a change.
                    Instance.Save();
                }
            }

            public bool OnResetEvnet(int _resetEventTypeID, bool _saveImmediately = true)
            {
                bool bChanged = false;
                // Throws KeyNotFoundException for NONE, MAX or any value that has no list.
                List<Achievement> achievementListForEventType = m_achievementListByResetEventTypeID[_resetEventTypeID];
                if (achievementListForEventType != null && achievementListForEventType.Count > 0)
                {
                    foreach (Achievement achievement in achievementListForEventType)
                    {
                        if (achievement.OnResetEvent(_resetEventTypeID))
                        {
                            bChanged = true;
                        }
                    }
                }

                // With the default true the array is saved even when nothing changed;
                // OnProgressEvent passes false and saves on its own.
                if (_saveImmediately)
                {
                    Instance.Save();
                }

                return bChanged;
            }

            /// <summary>
            /// Used when an item event should not count: only achievements of that event type are
            /// asked to reset, and a save follows only if one of them changed.
            /// </summary>
            public void ResetProgressByEventType(int _eventTypeID, int _itemID)
            {
                bool bChanged = false;
                // 이벤트가 처리된 업적
                List<Achievement> achievementListForEventType = m_achievementListByEvnetTypeId[_eventTypeID];
                foreach (Achievement achievement in achievementListForEventType)
                {
                    if (achievement.ResetProgressByEventType(_eventTypeID, _itemID))
                    {
                        bChanged = true;
                    }
                }

                if (bChanged)
                {
                    Instance.Save();
                }
            }
        }
    }
}

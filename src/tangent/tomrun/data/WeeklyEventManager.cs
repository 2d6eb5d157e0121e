/*
 * Tracks a repeating seven-day item-collection event kept in PlayerPrefs: the week number is the
 * count of whole weeks since a stored start time, and when it differs from the saved number the
 * item and raise counts are reset and a static event fires. ObtainItem adds one item and raises
 * the complete event once the count equals a target that grows triangularly with each Raise. The
 * singleton is built lazily and its constructor runs the expiry check, so the first access already
 * reflects the current week.
 */
using System;
using tangent.tomrun.constant;

namespace tangent.tomrun.data
{
    public class WeeklyEventManager : DataLoader
    {
        /// <summary>
        /// Instance event, unlike the static ones below, so its subscribers belong to one manager
        /// and are lost when InstanceClear drops it.
        /// </summary>
        public event OnWeeklyEventCompleteDelegate OnWeeklyEventComplete;

        private PlayerPrefsDateTime m_ppdtWeeklyEventStartTime; //! 주간이벤트 현재 회차 시작 시간
        private PlayerPrefsInteger m_ppnCurrentWeekNumber; //! 현재 주간이벤트 회차
        private PlayerPrefsInteger m_ppnObtainItemCount; //! 현재 주간이벤트에서 획득한 아이템 개수
        private PlayerPrefsInteger m_ppnRaiseCount; //! 목표 수치가 증가한 횟수(보상박스의 종류)



        private WeeklyEventManager()
        {
            m_ppdtWeeklyEventStartTime = PlayerPrefsDateTime.Create("WeeklyEventStartTime", DateTimeManager.ThisWeek_Base);
            m_ppnCurrentWeekNumber = PlayerPrefsInteger.Create("WeeklyEventCurrentWeekNumber", PlayerPrefsValue.DEFAULT_WEEKLY_EVENT_CURRENT_WEEK_NUMBER);
            m_ppnObtainItemCount = PlayerPrefsInteger.Create("WeeklyEventObtainItemCount", PlayerPrefsValue.DEFAULT_WEEKLY_EVENT_OBTAIN_ITEM_COUNT);
            m_ppnRaiseCount = PlayerPrefsInteger.Create("WeeklyEventRaiseCount", PlayerPrefsValue.DEFAULT_WEEKLY_EVENT_RAISE_COUNT);

            //! 새회차 시작 조건 체크
            CheckExpire();
        }
        
        public static WeeklyEventManager Instance
        {
            get
            {
                if(s_objSingleton == null)
                {
                    s_objSingleton = new WeeklyEventManager();
                }
                return s_objSingleton;
            }
        }

        //! 새 회차 시작 체크
        public void CheckExpire()
        {
            if(CurrentWeekNumber != CurrentWeekNumber_Realtime)
            {
                StartNewWeeklyEvent();
            }
        }

        private void StartNewWeeklyEvent()
        {
            m_ppnRaiseCount.SetValue(PlayerPrefsValue.DEFAULT_WEEKLY_EVENT_RAISE_COUNT);
            // All three values are saved before the change event fires, so its handlers read the
            // new round.
            m_ppnObtainItemCount.SetValue(PlayerPrefsValue.DEFAULT_WEEKLY_EVENT_OBTAIN_ITEM_COUNT);
            m_ppnCurrentWeekNumber.SetValue(CurrentWeekNumber_Realtime);

            if (Event_OnChangeWeeklyEventWeekNumber != null)
            {
                Event_OnChangeWeeklyEventWeekNumber();
            }
        }

        //! 아이템 획득
        public void ObtainItem()
        {
            m_ppnObtainItemCount.SetValue(ObtainItemCount + 1);

            if (Event_OnObtainWeeklyEventItem != null)
            {
                Event_OnObtainWeeklyEventItem();
            }
            CheckComplete();
        }

        private void CheckComplete()
        {
            // Completion needs exact equality, so a count that passes the target without a Raise
            // no longer reports done.
            if(IsDone && OnWeeklyEventComplete != null)
            {
                OnWeeklyEventComplete();
            }
        }

        //! 획득 수치 증가
        public void Raise()
        {
            m_ppnRaiseCount.SetValue(RaiseCount + 1);

            if (Event_OnRaiseWeeklyEvent != null)
            {
                Event_OnRaiseWeeklyEvent();
            }
        }

        public int CurrentWeekNumber_Realtime
        {
            get
            {
                TimeSpan timeSpan = DateTime.Now - m_ppdtWeeklyEventStartTime.Value;
                // Whole weeks, truncated: 15.5 days gives 2; a clock less than a week before the
                // start still gives 0 because the cast truncates toward zero.
                int nWeekNumber = (int)(timeSpan.TotalDays / 7);
                return nWeekNumber;
            }
        }
        public int CurrentWeekNumber_WithExpireCheck
        {
            get
            {
                CheckExpire();
                return CurrentWeekNumber;
            }
        }
        public int CurrentWeekNumber
        {
            get
            {
                return m_ppnCurrentWeekNumber.Value;
            }
        }
        public int ObtainItemCount
        {
            get
            {
                return m_ppnObtainItemCount.Value;
            }
        }
        public int RaiseCount
        {
            get
            {
                return m_ppnRaiseCount.Value;
            }
        }
        public TimeSpan RemainTime
        {
            get
            {
                TimeSpan timeSpan = DateTime.Now - m_ppdtWeeklyEventStartTime.Value;

                // Same week count, then the end of that week: 15.5 days after start gives week 2,
                // expiry at day 21 and 5.5 days remaining.
                int nWeekNumber = (int)timeSpan.TotalDays / 7;
                DateTime expireTime = m_ppdtWeeklyEventStartTime.Value.AddDays((nWeekNumber + 1) * 7);

                return expireTime - DateTime.Now;
            }
        }


        //! 완료 여부
        public bool IsDone
        {
            get
            {
                return (ObtainItemCount == TargetItemCount);
            }
        }
        //! 목표 수치
        public int TargetItemCount
        {
            get
            {
                return GetTargetItemCount(RaiseCount);
            }
        }

        //! 목표 개수 계산
        private int GetTargetItemCount(int nRaiseCount)
        {
            // Triangular number times the base: raise counts 0, 1 and 2 give 1, 3 and 6 times
            // DEFAULT_WEEKLY_EVENT_TARGET_ITEM_COUNT.
            int nTargetItemCount = (nRaiseCount + 1) * (nRaiseCount + 2) / 2 * GameConstant.DEFAULT_WEEKLY_EVENT_TARGET_ITEM_COUNT;
            return nTargetItemCount;
        }

        //! Raise에 의해 목표개수가 달라진 개수
        public int GetTargetItemCount_AddedByRaise(int nRaiseCount)
        {
            // Difference of consecutive targets, which is (n + 1) times the base; for n = 0 the
            // previous target is 0 because 0 * 1 / 2 is 0.
            return GetTargetItemCount(nRaiseCount) - GetTargetItemCount(nRaiseCount - 1);
        }

        //! RaiseCount에 따른 현재 보상박스 수
        public int GetRewardBoxCount(int nRaiseCount)
        {
            // Same triangular count as the target without the base factor: raise count 2 gives 6
            // boxes.
            int nBoxCount = (nRaiseCount + 1) * (nRaiseCount + 2) / 2;
            return nBoxCount;
        }

        public void DataClear()
        {
            
        }

        // Restart drops the manager, so the next one creates its containers again from the loaded values.
        public static void InstanceClear()
        {
            // Static events are untouched here, so their subscribers carry over to the next
            // instance.
            s_objSingleton = null;
        }

        public void SetData(string strCSV)
        {
            
        }

        public delegate void OnWeeklyEventCompleteDelegate();
        public delegate void ON_CHANGE_WEEKLY_EVENT_WEEK_NUMBER();
        public static event ON_CHANGE_WEEKLY_EVENT_WEEK_NUMBER Event_OnChangeWeeklyEventWeekNumber;

        public delegate void ON_OBTAIN_WEEKLY_EVENT_ITEM();
        public static event ON_OBTAIN_WEEKLY_EVENT_ITEM Event_OnObtainWeeklyEventItem;

        public delegate void ON_RAISE_WEEKLY_EVENT();
        public static event ON_RAISE_WEEKLY_EVENT Event_OnRaiseWeeklyEvent;

        private static WeeklyEventManager s_objSingleton = null;
    }
}

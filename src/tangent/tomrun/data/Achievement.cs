/*
 * Tracks one achievement made of an ordered array of SubAchievement tiers, counting how many tiers
 * are complete and how many have been paid their reward. Progress and reset events are forwarded
 * to the tiers. Whenever one changes, the achievement rebuilds its cached save string through
 * AchievementSerializer so that AchievementManager can persist it. A completed tier is reported to
 * AchievementManager, and progress goes to GameCenterManager as a percentage. Rewards are paid
 * strictly in array order through ProvideReward, and ApplySavedData recounts completed tiers from
 * their loaded states.
 */
using System.Collections.Generic;
using UnityEngine;
using tangent.gamelib.usertask;
using tangent.tomrun.ui.sprite;
using tangent.tomrun.item;
using tangent.tomrun.networkManager;
using tangent.tomrun.game;

namespace tangent.tomrun.data
{
    public class Achievement
    {

        private readonly int m_index;
        private readonly SubAchievement[] m_subAchievementList;
        private readonly int m_eventTypeID;
        private readonly int m_rewardItemID;
        private readonly HashSet<int> m_eventTargetItemIDList;
        private readonly UserTask.PROGRESS_TYPE m_progressType;
        private readonly int m_resetEventTypeIDList;
        /// <summary>
        /// Incremented in OnProgressEvent when a tier completes, and recounted from tier states in
        /// ApplySavedData.
        /// </summary>
        private int m_subAchievementCompleteCount;
        /// <summary>
        /// Because rewards are paid in order, this is also the index of the next tier whose reward
        /// may be given.
        /// </summary>
        private int m_subAchievementRewardProvidedCount;
        private string m_displayString;
        private string m_SubAchievementDisplayStringTemplate;
        /// <summary>
        /// Cached serialized form, rebuilt by UpdateSaveStr after each change.
        /// </summary>
        private string m_saveStr;
        /// <summary>
        /// Both counts start at 0 and the save string starts as null; ApplySavedData fills them in
        /// after loading.
        /// </summary>
        internal Achievement(int _index, SubAchievement[] _subAchievemnetList, int _eventTypeID, int _rewardItemID, HashSet<int> _eventTargetItemIDList, UserTask.PROGRESS_TYPE _progressType, int _resetEventTypeIDList)
        {
            m_index = _index;
            m_subAchievementList = _subAchievemnetList;
            m_eventTypeID = _eventTypeID;
            m_rewardItemID = _rewardItemID;
            m_eventTargetItemIDList = _eventTargetItemIDList;
            m_progressType = _progressType;
            m_resetEventTypeIDList = _resetEventTypeIDList;
        }

        public int Index
        {
            get { return m_index; }
        }

        /// <summary>
        /// EVENT_TYPE__XXX UserTaskEventType
        /// </summary>
        public int EventTypeID
        {
            get { return m_eventTypeID; }
        }

        /// <summary>
        /// EVENT_TYPE__XXX UserTaskEventType
        /// </summary>
        public int ResetEventTypeIDList
        {
            get { return m_resetEventTypeIDList; }
        }

        /// <summary>
        /// Item Index (ITEM_TYPE_2001, ITEM_TYPE_2002...)
        /// Reward provided when subAchievement is finished
        /// </summary>
        public int RewardItemID
        {
            get { return m_rewardItemID; }
        }

        public int SubAchievementCount
        {
            get { return m_subAchievementList.Length; }
        }

        public bool IsAllSubAchievementComplete
        {
            // Complete when every tier has completed, for example 3 tiers with a complete count of
            // 3. An achievement with no tiers counts as complete from the start.
            get { return (SubAchievementCount == m_subAchievementCompleteCount); }
        }

        public bool IsAllSubAchievementRewardProvided
        {
            get { return (SubAchievementCount == m_subAchievementRewardProvidedCount); }
        }

        public int SubAchievementCompleteCount
        {
            get { return m_subAchievementCompleteCount; }
        }

        public int SubAchievementRewardProvidedCount
        {
            get { return m_subAchievementRewardProvidedCount; }
        }

        public string DisplayString
        {
            get { return m_displayString; }
            internal set { m_displayString = value; }
        }

        internal int eventTypeID
        {
            get { return m_eventTypeID; }
        }

        internal string SubAchievementDisplayStringTemplate
        {
            set { m_SubAchievementDisplayStringTemplate = value; }
        }

        internal SubAchievement[] SubAchievementList
        {
            get { return m_subAchievementList; }
        }

        internal string SaveStr
        {
            get { return m_saveStr; }
        }

        /// <summary>
        /// Return SubAchievement
        /// </summary>
        /// <param name="_index">start from 0 (not subAchievemnet index, array index)</param>
        /// <returns></returns>
        public SubAchievement GetSubAchievement(int _index)
        {
            // The index is an array position, so a value outside 0 to SubAchievementCount - 1
            // throws IndexOutOfRangeException.
            return m_subAchievementList[_index];
        }

        /// <summary>
        /// Get subAchievement Display String using index.
        /// </summary>
        /// <param name="_subIndex">array index</param>
        /// <returns></returns>
        public string GetSubAchievementDisplayString(int _subIndex)
        {
            // ACHIEVEMENT_BUY_STORE_ITEM
            if (m_eventTypeID == (int)USERTASK_EVENT_TYPE.ACHIEVEMENT_BUY_STORE_ITEM)
            {
                // For the store-purchase achievement the target is shown after integer division by
                // 1000. For example, a CompleteCount of 25000 shows 25, and 2500 shows 2.
                long itemValue = m_subAchievementList[_subIndex].CompleteCount / 1000L;
                return string.Format(m_SubAchievementDisplayStringTemplate, itemValue);
            }
            // The template's {0} receives the tier's target count.
            return string.Format(m_SubAchievementDisplayStringTemplate, m_subAchievementList[_subIndex].CompleteCount);

        }

        /// <summary>
        /// Get subAchievement icon image using index.
        /// </summary>
        /// <param name="_subIndex">array index</param>
        /// <returns></returns>
        public Sprite GetSubAchievementIconSprite(int _subIndex)
        {
            // The icon depends only on the tier position, so every achievement shows the same icon
            // for the same tier.
            return UISprite.Instance.GetSubAchievement(_subIndex);
        }

        /// <summary>
        /// Provide reward to user.
        /// </summary>
        /// <param name="_subIndex">for check is all sub-achievement reward provied</param>
        public void ProvideReward(int _subIndex)
        {
            // this function is only called by UI.
            // subIndex is sequentially displayed in UI,
            // so subIndex must consecutively increase.
            if (m_subAchievementRewardProvidedCount == _subIndex)
            {
                // Add item to inventory.
                Inventory.Instance.AddItem(m_rewardItemID, m_subAchievementList[_subIndex].RewardCount);
                // Advancing the count makes the next index eligible, and the change is persisted
                // at once through UpdateSaveStr and AchievementManager.Save. A call with any other
                // index does nothing: for example, index 2 when only tier 0 has been paid.
                m_subAchievementRewardProvidedCount++;
                UpdateSaveStr();
                AchievementManager.Instance.Save();

                // 준 아이템 수를 성취한것으로 만들기 위해 이벤트 전송
                UserTaskManager.Instance.OnObtainItem(m_rewardItemID, m_subAchievementList[_subIndex].RewardCount);
                
            }
        }

        public bool isRewardProvided(int _subIndex)
        {
            // Tier i has been paid once the count is above i. For example, a count of 2 means
            // tiers 0 and 1 are paid.
            return m_subAchievementRewardProvidedCount > _subIndex;
        }

        /// <summary>
        /// When multi subAchievemnet finished during in-game
        /// no data sync
        /// </summary>
        /// <param name="_subAchievementRewardProvidedCount"></param>
        /// <param name="_savedStr"></param>
        public void ApplySavedData(int _subAchievementRewardProvidedCount, string _savedStr)
        {
            // The paid count is taken as given, while the complete count is rebuilt from tier
            // states, so those states need to be restored before this call.
            m_subAchievementRewardProvidedCount = _subAchievementRewardProvidedCount;

            // initialize subAchievement complete count
            m_subAchievementCompleteCount = 0;
            foreach (SubAchievement subAchievement in m_subAchievementList)
            {
                if (subAchievement.State == UserTask.STATE_TYPE.COMPLETE)
                    m_subAchievementCompleteCount++;
            }

            m_saveStr = _savedStr;
            // A null saved string means nothing was stored, so one is built from the current
            // state.
            if (m_saveStr == null)
                UpdateSaveStr();
        }

        /// <summary>
        /// If _eventTypeID event occurs, it returns true, else it returns false
        /// </summary>
        /// <param name="_eventTypeID"></param>
        /// <param name="_itemID"></param>
        /// <param name="_progressCount"></param>
        /// <returns></returns>
        public bool OnProgressEvent(int _eventTypeID, int _itemID, long _progressCount)
        {
            // A finished achievement ignores further events and reports no change.
            if (IsAllSubAchievementComplete == true)
                return false;

            bool hasProgress = false;
            for (int i = 0; i < m_subAchievementList.Length; i++)
            {
                // Only tiers still in progress receive the event; completed tiers are skipped.
                if (m_subAchievementList[i].State == UserTask.STATE_TYPE.PROGRESS)
                {
                    // Increment
                    long increment = m_subAchievementList[i].OnProgressEvent(_eventTypeID, _itemID, _progressCount, 0);
                    // A nonzero return means this tier's count moved.
                    if (increment != 0)
                    {
                        hasProgress = true;
                        // Completion is counted here, and the manager is told both the achievement
                        // and the tier's array position.
                        if (m_subAchievementList[i].State == UserTask.STATE_TYPE.COMPLETE)
                        {
                            m_subAchievementCompleteCount++;
                            AchievementManager.Instance.HandleCompletedSubAchievement(this, i);

                            // add for mission - 기몯 업적 제외
                            if (_eventTypeID != (int)USERTASK_EVENT_TYPE.ACHIEVEMENT_BUY_INAPP_ITEM)
                            {
                                UserTaskManager.Instance.OnAwardHunter();
                            }
                        }

                        //
                        // 구글/게임센터 연동
                        //
                        float rate = (float)m_subAchievementList[i].ProgressCount / (float)m_subAchievementList[i].CompleteCount;
                        // The percentage is progress over target, truncated. For example, 1 of 4
                        // gives 25 and 3 of 8 gives 37. It is sent on every change, not only when
                        // a tier completes.
                        int percent = (int)(rate * 100);
                        GameCenterManager.Instance.UnlockAchievement((USERTASK_EVENT_TYPE)_eventTypeID, percent);
                    }
                    // Under ORDER progress, the loop stops at the first in-progress tier whether
                    // or not it moved, so each event reaches at most one tier. Under other
                    // progress types, every in-progress tier receives the event.
                    if (m_progressType == UserTask.PROGRESS_TYPE.ORDER)
                        break;
                }
            }

            // The save string is rebuilt only when at least one tier changed.
            if (hasProgress)
                UpdateSaveStr();

            return hasProgress;
        }

        /// <summary>
        /// Every tier is asked, whatever its state, and each tier decides whether this reset event
        /// applies to it.
        /// </summary>
        internal bool OnResetEvent(int _resetEventTypeID)
        {
            if (IsAllSubAchievementComplete == true)
                return false;

            bool hasProgress = false;
            for (int i = 0; i < m_subAchievementList.Length; i++)
            {
                if (m_subAchievementList[i].OnResetEvent(_resetEventTypeID) != 0)
                {
                    hasProgress = true;
                }
            }

            if (hasProgress)
                UpdateSaveStr();

            return hasProgress;
        }

        /// <summary>
        /// Unlike OnResetEvent, this runs even when all tiers are complete; each tier decides
        /// whether the event type and item match.
        /// </summary>
        public bool ResetProgressByEventType(int _eventTypeID, int _itemID)
        {
            bool hasProgress = false;
            for (int i = 0; i < m_subAchievementList.Length; i++)
            {
                if (m_subAchievementList[i].ResetProgressByEventType(_eventTypeID, _itemID) != 0)
                {
                    hasProgress = true;
                }
            }

            if (hasProgress)
                UpdateSaveStr();

            return hasProgress;
        }

        /// <summary>
        /// The serializer reads this object's current fields, so call this only after the counts
        /// and tier states have been updated.
        /// </summary>
        internal void UpdateSaveStr()
        {
            // UpdateSaveStr() is only called when the data is changed.
            m_saveStr = AchievementSerializer.CreateAchievementSaveStr(this);
        }

    }
}

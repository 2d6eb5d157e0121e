/*
 * One tier of an Achievement: a UserTask built with a target count, event type, target item IDs,
 * progress type and reset event, plus the number of reward items that Achievement.ProvideReward
 * gives for this tier.
 */
using System.Collections.Generic;
using tangent.gamelib.usertask;

namespace tangent.tomrun.data
{
    public class SubAchievement : UserTask
    {
        private readonly int m_rewardCount;

        public SubAchievement(int _index, long _completeCount, int _eventTypeID, HashSet<int> _eventTargetItemIDList, PROGRESS_TYPE _progressType, int _resetEventTypeIDList, int _rewardCount)
            : base(_index, _completeCount, _eventTypeID, _eventTargetItemIDList, _progressType, _resetEventTypeIDList)
        {
            m_rewardCount = _rewardCount;
        }

        public int RewardCount
        {
            get { return m_rewardCount; } 
        }
    }
}

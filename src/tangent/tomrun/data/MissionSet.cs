using tangent.gamelib.usertask;

namespace tangent.tomrun.data
{
	/// <summary>
	/// Three missions played together; completing all of them gives the set's reward.
	/// </summary>
	public class MissionSet
	{
		private readonly int m_index;
		private readonly Mission[] m_missionList;
		private readonly long m_rewardResultCount;
		private readonly long m_rewardKeyCount;
		private int m_completeCount;

		public MissionSet(int _index, Mission[] _missionList, long _rewardResultCount, long _rewardKeyCount)
		{
			m_index = _index;
			m_missionList = _missionList;
			m_rewardResultCount = _rewardResultCount;
			m_rewardKeyCount = _rewardKeyCount;
		}

		public int Index
		{
			get { return m_index; }
		}

		public Mission[] MissionList
		{
			get { return m_missionList; }
		}

		public int Count
		{
			get { return m_missionList.Length; }
		}

		public int CompleteCount
		{
			get { return m_completeCount; }
		}

		/// <summary>
		/// Score multiplier level reached when the set is complete.
		/// </summary>
		public long RewardResultCount
		{
			get { return m_rewardResultCount; }
		}

		/// <summary>
		/// PEANUTs given when the set is complete.
		/// </summary>
		public long RewardKeyCount
		{
			get { return m_rewardKeyCount; }
		}

		/// <summary>
		/// Starts the set afresh: every mission back to 0.
		/// </summary>
		public void Activate()
		{
			foreach (Mission mission in m_missionList)
			{
				mission.UpdateState(0, UserTask.STATE_TYPE.ACTIVE);
			}
			UpdateCompleteCount();
		}

		public void UpdateCompleteCount()
		{
			m_completeCount = 0;
			foreach (Mission mission in m_missionList)
			{
				if (mission.IsComplete)
				{
					m_completeCount++;
				}
			}
		}
	}
}

using System;
using System.Collections.Generic;
using tangent.gamelib.localization;
using tangent.gamelib.usertask;
using tangent.tomrun.item;
using tangent.tomrun.ui;

namespace tangent.tomrun.data
{
	/// <summary>
	/// Mission sets: builds them from the MISSIONSET, MISSION and MISSION string tables, advances the current set's
	/// missions on user-task events and saves its progress through MissionSerializer. Mission twin of
	/// AchievementManager.
	/// </summary>
	public class MissionManager
	{
		public delegate void ON_MISSION_COMPLETE(MissionSet _missionSet, Mission _mission);
		public delegate void ON_MISSION_SET_COMPLETE(MissionSet _missionSet);
		public event ON_MISSION_COMPLETE OnMissionComplete;
		public event ON_MISSION_SET_COMPLETE OnMissionSetComplete;

		private static MissionManager s_objSingleton = null;

		private List<MissionSetData> m_missionSetDataList;
		private List<MissionData> m_missionDataList;
		private List<DisplayStringCSV> m_missionStringDataList;
		private MissionSet[] m_missionSetList;
		private MissionSet m_currentMissionSet;
		private MissionSerializer m_serializer;

		public static MissionManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new MissionManager();
				}
				return s_objSingleton;
			}
		}

		/// <summary>
		/// Null until the three mission tables are loaded.
		/// </summary>
		public MissionSet CurrentMissionSet
		{
			get { return m_currentMissionSet; }
		}

		/// <summary>
		/// The current set's Index, counted from 1 in the table.
		/// </summary>
		public int CurrentMissionSetNumber
		{
			get { return (m_currentMissionSet != null) ? m_currentMissionSet.Index : 0; }
		}

		public void SetMissionSetData(List<MissionSetData> _missionSetDataList)
		{
			m_missionSetDataList = _missionSetDataList;
			BuildMissionSetList();
		}

		public void SetMissionData(List<MissionData> _missionDataList)
		{
			m_missionDataList = _missionDataList;
			BuildMissionSetList();
		}

		public void SetMissionStringData(List<DisplayStringCSV> _missionStringDataList)
		{
			m_missionStringDataList = _missionStringDataList;
			BuildMissionSetList();
		}

		/// <summary>
		/// Null for an unknown index.
		/// </summary>
		public MissionSet GetMissionSet(int _index)
		{
			return Array.Find(m_missionSetList, missionSet => missionSet.Index == _index);
		}

		public void OnProgressEvent(int _eventTypeID, int _itemID, long _progressCount, int _resetEventTypeID)
		{
			MissionSet missionSet = m_currentMissionSet;
			if (missionSet == null)
			{
				return;
			}

			bool bSaveNeeded = false;
			List<Mission> completeMissionList = new List<Mission>();
			foreach (Mission mission in missionSet.MissionList)
			{
				if (mission.IsComplete == false && mission.OnProgressEvent(_eventTypeID, _itemID, _progressCount, _resetEventTypeID) != 0)
				{
					bSaveNeeded = true;
					if (mission.IsComplete)
					{
						completeMissionList.Add(mission);
					}
				}
			}

			// As in AchievementManager, the event's reset is applied after its progress and both share one save.
			if (_resetEventTypeID != (int)USERTASK_RESET_EVENT_TYPE.NONE && ForEachMission(mission => mission.OnResetEvent(_resetEventTypeID)))
			{
				bSaveNeeded = true;
			}
			if (bSaveNeeded)
			{
				Save();
			}

			foreach (Mission mission in completeMissionList)
			{
				HandleCompletedMission(missionSet, mission);
			}
		}

		public void OnResetEvent(int _resetEventTypeID)
		{
			if (ForEachMission(mission => mission.OnResetEvent(_resetEventTypeID)))
			{
				Save();
			}
		}

		public void ResetProgressByEventType(int _eventTypeID, int _itemID)
		{
			if (ForEachMission(mission => mission.ResetProgressByEventType(_eventTypeID, _itemID)))
			{
				Save();
			}
		}

		/// <summary>
		/// Completes a mission of the current set at once. COIN/PEANUT pay SkipPrice (FAIL_NOT_ENOUGH_COIN/KEY when
		/// short); ADS shows a rewarded video and answers WAIT_CALLBACK, then completes the mission and calls _onDone
		/// once the video was watched.
		/// </summary>
		public BUY_RESULT_TYPE SkipMission(Mission _mission, Action _onDone)
		{
			if (_mission == null || _mission.IsComplete || m_currentMissionSet == null || Array.IndexOf(m_currentMissionSet.MissionList, _mission) < 0)
			{
				return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
			}

			if (_mission.eSkipType == Mission.SkipType.ADS)
			{
				UIManager.Instance.ShowAdRewardVideo((bool isSuccess) =>
				{
					if (isSuccess && _mission.IsComplete == false && m_currentMissionSet.MissionList[_mission.Index] == _mission)
					{
						CompleteMission(_mission);
						if (_onDone != null)
						{
							_onDone();
						}
					}
				}, true);
				return BUY_RESULT_TYPE.WAIT_CALLBACK;
			}

			if (Inventory.Instance.ConsumeItem((ITEM_PREDEFINED_ID)_mission.eSkipType, _mission.SkipPrice) == false)
			{
				return (_mission.eSkipType == Mission.SkipType.PEANUT) ? BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY : BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN;
			}
			CompleteMission(_mission);
			return BUY_RESULT_TYPE.SUCCESS;
		}

		private void CompleteMission(Mission _mission)
		{
			MissionSet missionSet = m_currentMissionSet;
			_mission.UpdateState(_mission.CompleteCount, UserTask.STATE_TYPE.COMPLETE);
			Save();
			HandleCompletedMission(missionSet, _mission);
		}

		/// <summary>
		/// Reports the mission; when it was the set's last one the set pays its reward and the next set starts (the
		/// last set repeats).
		/// </summary>
		private void HandleCompletedMission(MissionSet _missionSet, Mission _mission)
		{
			if (OnMissionComplete != null)
			{
				OnMissionComplete(_missionSet, _mission);
			}
			UserTaskManager.Instance.OnCompleteSubMission();

			// A nested event may already have completed the set and moved on.
			if (_missionSet != m_currentMissionSet || _missionSet.CompleteCount < _missionSet.Count)
			{
				return;
			}

			long lMultiplierUp = _missionSet.RewardResultCount - Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE);
			if (lMultiplierUp > 0)
			{
				Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, lMultiplierUp);
			}
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, _missionSet.RewardKeyCount);

			int nNextIndex = Math.Min(Array.IndexOf(m_missionSetList, _missionSet) + 1, m_missionSetList.Length - 1);
			m_currentMissionSet = m_missionSetList[nNextIndex];
			m_currentMissionSet.Activate();
			Save();

			if (OnMissionSetComplete != null)
			{
				OnMissionSetComplete(_missionSet);
			}
		}

		private bool ForEachMission(Func<Mission, long> _fnChange)
		{
			bool bChanged = false;
			if (m_currentMissionSet != null)
			{
				foreach (Mission mission in m_currentMissionSet.MissionList)
				{
					if (_fnChange(mission) != 0)
					{
						bChanged = true;
					}
				}
			}
			return bChanged;
		}

		private void Save()
		{
			m_currentMissionSet.UpdateCompleteCount();
			m_serializer.Save(m_currentMissionSet);
		}

		/// <summary>
		/// Runs once all three tables are set (in any order), then restores the saved progress.
		/// </summary>
		private void BuildMissionSetList()
		{
			m_currentMissionSet = null;
			if (m_missionSetDataList == null || m_missionDataList == null || m_missionStringDataList == null)
			{
				return;
			}

			SUPPORTED_LANGUAGE_TYPE eLanguage = (SUPPORTED_LANGUAGE_TYPE)Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), LocalizationManager.Instance.Language);
			m_missionSetList = new MissionSet[m_missionSetDataList.Count];
			for (int i = 0; i < m_missionSetList.Length; ++i)
			{
				MissionSetData setData = m_missionSetDataList[i];
				Mission[] arrMission = new Mission[] { CreateMission(0, setData.MissionID1, eLanguage), CreateMission(1, setData.MissionID2, eLanguage), CreateMission(2, setData.MissionID3, eLanguage) };
				m_missionSetList[i] = new MissionSet(setData.Index, arrMission, setData.RewardResultCount, setData.RewardKeyCount);
			}

			m_serializer = new MissionSerializer();
			m_currentMissionSet = m_serializer.Load(m_missionSetList);
		}

		/// <summary>
		/// The mission's string ("{0}" = CompleteCount) has the mission ID as its ID.
		/// </summary>
		private Mission CreateMission(int _slot, int _missionID, SUPPORTED_LANGUAGE_TYPE _eLanguage)
		{
			MissionData data = m_missionDataList.Find(row => row.ID == _missionID);
			DisplayStringCSV strData = m_missionStringDataList.Find(row => row.ID == _missionID.ToString());
			int nEventType = (int)(USERTASK_EVENT_TYPE)Enum.Parse(typeof(USERTASK_EVENT_TYPE), data.EventType);

			return new Mission(_slot, data.CompleteCount, nEventType,
				UserTaskManager.ParseTargetItemIdList(data.TargetItemIDList),
				UserTaskManager.GetProgressTypeForEvent(nEventType),
				UserTaskManager.GetResetEventTypeIDList(data.ResetEventType),
				(strData != null) ? string.Format(strData.GetStringByLanguage(_eLanguage), data.CompleteCount) : string.Empty,
				(Mission.SkipType)Enum.Parse(typeof(Mission.SkipType), data.SkipType),
				data.SkipPrice);
		}
	}
}

/*
 * Collects gameplay events and forwards them as progress to the mission and achievement systems.
 * Each public On method maps a game event to a USERTASK_EVENT_TYPE, an item or target ID and a
 * count. OnProgressEvent then sends the same arguments to MissionManager and then to
 * AchievementManager. A little run state is kept here: whether a run is in progress, which decides
 * whether obtained items also count as obtained during a run, and whether the top score has
 * already been reported. Static helpers turn ';'-separated text from data files into a reset-event
 * bit mask or a set of target IDs.
 */
using System.Collections.Generic;

using tangent.gamelib.usertask;

namespace tangent.tomrun.data
{
	public class UserTaskManager
	{
		private static readonly char[]	ITEM_ID_DELIMITER_CHAR_LIST		= { ';' };

		private static UserTaskManager	s_objSingleton					= null;

		/// <summary>
		/// True between OnStartRunning and OnEndRunning or OnEnterLobby.
		/// </summary>
		private bool m_isRunning;
		/// <summary>
		/// Limits BREAK_MY_TOP_SCORE to one report until OnStartRunning or a completed mission set
		/// clears it.
		/// </summary>
		private bool m_isBreakMyTopScore;

		private HashSet<int> m_activeItemListInRunning = new HashSet<int>();

		//==============================================================
		private UserTaskManager()
		{
			// Subscribes once per instance; DataClear unsubscribes before it drops the singleton.
			MissionManager.Instance.OnMissionSetComplete += OnMissionSetComplete;
		}

		//==============================================================
		public static UserTask.PROGRESS_TYPE GetProgressTypeForEvent(int _eventType)
		{
			// Only these two event types get a non-default progress type; every other type counts
			// incrementally.
			switch ((USERTASK_EVENT_TYPE)_eventType)
			{
				case USERTASK_EVENT_TYPE.OBTAIN_CHARACTER:				return UserTask.PROGRESS_TYPE.SINGLE_DATA;
				case USERTASK_EVENT_TYPE.OBTAIN_COIN_EXACTLY:			return UserTask.PROGRESS_TYPE.ACCUMULATED_VALUE;
			}

			return UserTask.PROGRESS_TYPE.INCREMENTAL;
		}

		//==============================================================
		public static int GetResetEventTypeIDList(string _strEventTypeIDList)
		{
			// Bit mask built by OR-ing the values of each parsed reset type; null or empty input
			// gives 0.
			int resultList = 0;

			if (_strEventTypeIDList != null && _strEventTypeIDList.Length > 0)
			{
				// Empty tokens are dropped, so "A;;B" and "A;B" give the same result.
				string[] arrEventTypeID = _strEventTypeIDList.Split(ITEM_ID_DELIMITER_CHAR_LIST, System.StringSplitOptions.RemoveEmptyEntries);

				foreach (string strEventTypeID in arrEventTypeID)
				{
					try
					{
						// Names match case-sensitively. A token that fails to parse is skipped
						// silently, as are INVALID and MAX. For example,
						// "ON_OBTAIN_COIN;ON_OBTAIN_ITEM" yields the two values OR-ed together.
						USERTASK_RESET_EVENT_TYPE resetEventType = (USERTASK_RESET_EVENT_TYPE)System.Enum.Parse(typeof(USERTASK_RESET_EVENT_TYPE), strEventTypeID, false);
						if (resetEventType != USERTASK_RESET_EVENT_TYPE.MAX && resetEventType != USERTASK_RESET_EVENT_TYPE.INVALID)
						{
							resultList |= (int)resetEventType;
						}
					}
					catch
					{
					}
				}
			}

			return resultList;
		}

		//==============================================================
		public static HashSet<int> ParseTargetItemIdList(string _strIdItemList)
		{
			// Returns null, not an empty set, for null or empty input.
			if (_strIdItemList != null && _strIdItemList.Length > 0)
			{
				HashSet<int> resultList = new HashSet<int>();
				string[] arrIdItemList = _strIdItemList.Split(ITEM_ID_DELIMITER_CHAR_LIST, System.StringSplitOptions.RemoveEmptyEntries);

				foreach (string strItemID in arrIdItemList)
				{
					// 아이템 ID
					try
					{
						// Tries item names first, then action targets, then lanes, then a plain
						// integer. The first that parses wins, so a name found in more than one
						// enum takes the earlier enum's value.
						tangent.tomrun.item.ITEM_PREDEFINED_ID itemID = (tangent.tomrun.item.ITEM_PREDEFINED_ID)System.Enum.Parse(typeof(tangent.tomrun.item.ITEM_PREDEFINED_ID), strItemID, false);
						resultList.Add((int)itemID);
						continue;
					}
					catch
					{
					}

					// 도전 대상
					try
					{
						USERTASK_ACTION_TARGET_TYPE targetID = (USERTASK_ACTION_TARGET_TYPE)System.Enum.Parse(typeof(USERTASK_ACTION_TARGET_TYPE), strItemID, false);
						resultList.Add((int)targetID);
						continue;
					}
					catch
					{
					}

					// 레인
					try
					{
						USERTASK_RUNNING_LANE_TYPE laneType = (USERTASK_RUNNING_LANE_TYPE)System.Enum.Parse(typeof(USERTASK_RUNNING_LANE_TYPE), strItemID, false);
						resultList.Add((int)laneType);
						continue;
					}
					catch
					{
					}

					try
					{
						resultList.Add(System.Convert.ToInt32(strItemID));
					}
					catch
					{
						// A token that matches nothing is logged, Debug.Break pauses the editor,
						// and the token is left out of the set.
						UnityEngine.Debug.LogError("Parsing Error : " + strItemID);
						UnityEngine.Debug.Break();
					}
				}

				return resultList;
			}

			return null;
		}

		//==============================================================
		public static UserTaskManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new UserTaskManager();
				}

				return s_objSingleton;
			}
		}

		public void DataClear()
		{
			// Forgets the singleton; the next Instance access builds a new one.
			MissionManager.Instance.OnMissionSetComplete -= OnMissionSetComplete;
			s_objSingleton = null;
		}

		//==============================================================
		public void OnMissionSetComplete(MissionSet _missionSet)
		{
			// A new mission set lets the top-score break be counted again, even within the same
			// run.
			m_isBreakMyTopScore = false;
		}

		//==============================================================
		public void OnStartRunning()
		{
			m_isRunning = true;
			// The top-score break is counted at most once per run.
			m_isBreakMyTopScore = false;
		}

		//==============================================================
		public void OnEndRunning(long _acquiredCoinTotal)
		{
			m_isRunning = false;
			// The coin total goes out as OBTAIN_COIN_EXACTLY, whose progress type is
			// ACCUMULATED_VALUE, followed by one COMPLETE_RUN.
			m_activeItemListInRunning.Clear();

			OnProgressEvent(USERTASK_EVENT_TYPE.OBTAIN_COIN_EXACTLY, 0, _acquiredCoinTotal);
			OnProgressEvent(USERTASK_EVENT_TYPE.COMPLETE_RUN, 0, 1);
		}

		//==============================================================
		public void OnEnterLobby()
		{
			// Leaves run mode without sending run-end events, so later pickups no longer count as
			// OBTAIN_AT_RUNNING.
			m_isRunning = false;
		}

		//==============================================================
		public void OnStartUsingRunningItem(int _itemID)
		{
			m_activeItemListInRunning.Add(_itemID);
		}

		//==============================================================
		public void OnEndUsingRunningItem(int _itemID, bool _isFullDuration)
		{
			m_activeItemListInRunning.Remove(_itemID);

			// 아이템 표시시간 채우기는 처음부터 끝까지 표시되야 의미가 있다.
			// 따라서 마지막에 끝에 도달했을 때 실패로 리셋할지 성공으로 처리할지 선택해야 한다.
			ResetProgressByEventType(USERTASK_EVENT_TYPE.USE_ITEM_CONSECUTIVE_MILLISECOND, _itemID);

			// Consecutive-time progress is reset for this item in either case; only a
			// full-duration use adds one COMPLETE_USING_ITEM_FULL_DURATION.
			if (_isFullDuration)
			{
				OnProgressEvent(USERTASK_EVENT_TYPE.COMPLETE_USING_ITEM_FULL_DURATION, _itemID, 1);
			}
		}

		//==============================================================
		public void OnUsingRunningItemDeltaTime(int _itemID, int _deltaTimeInMilliSec)
		{
			// Adds the elapsed milliseconds to this item's consecutive-use progress, which
			// OnEndUsingRunningItem later resets.
			OnProgressEvent(USERTASK_EVENT_TYPE.USE_ITEM_CONSECUTIVE_MILLISECOND, _itemID, _deltaTimeInMilliSec);
		}

		//==============================================================
		public void OnObtainCoinByVaccumCleaner(int _count)
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.OBTAIN_COIN_BY_VACCUM_CLEANER, 0, _count);
		}

		//==============================================================
		public void OnBuyItem(int _itemID, long _count)
		{
			// A purchase counts twice: once as BUY and, through OnObtainItem, again as an obtain.
			OnProgressEvent(USERTASK_EVENT_TYPE.BUY, _itemID, _count);
			OnObtainItem(_itemID, _count);
		}

		//==============================================================
		public void OnConsumeCoinForBuying(int nItemID, int nPrice)
		{
		}

		//==============================================================
		public void OnObtainItem(int _itemID, long _count)
		{
			// A Coin ID sends the ON_OBTAIN_COIN reset type and each of the four listed run items
			// sends ON_OBTAIN_ITEM; any other ID sends INVALID.
			int resetEventType = (int)USERTASK_RESET_EVENT_TYPE.INVALID;

			switch (_itemID)
			{
				case (int)tangent.tomrun.item.ITEM_PREDEFINED_ID.Coin:									resetEventType = (int)USERTASK_RESET_EVENT_TYPE.ON_OBTAIN_COIN; break;
				case (int)tangent.tomrun.item.ITEM_PREDEFINED_ID.Megaphone:
				case (int)tangent.tomrun.item.ITEM_PREDEFINED_ID.Firecracker:
				case (int)tangent.tomrun.item.ITEM_PREDEFINED_ID.Magnet:
				case (int)tangent.tomrun.item.ITEM_PREDEFINED_ID.Feather:								resetEventType = (int)USERTASK_RESET_EVENT_TYPE.ON_OBTAIN_ITEM; break;
			}

			// OBTAIN is always sent. OBTAIN_AT_RUNNING is added only while a run is in progress,
			// with the same count and reset type.
			OnProgressEvent(USERTASK_EVENT_TYPE.OBTAIN, _itemID, _count, resetEventType);

			if (m_isRunning)
			{
				OnProgressEvent(USERTASK_EVENT_TYPE.OBTAIN_AT_RUNNING, _itemID, _count, resetEventType);
			}
		}

		//==============================================================
		public void OnConsumeItem(int _itemID, long _count)
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.CONSUME, _itemID, _count);
		}

		//==============================================================
		public void OnObtainCostume(int _nCurrentCostumeCount)
		{
			// Item ID is 0 because the event is not tied to an item; the given count goes through
			// unchanged, as it does for characters below.
			OnProgressEvent(USERTASK_EVENT_TYPE.OBTAIN_COSTUME, 0, _nCurrentCostumeCount);
		}

		//==============================================================
		public void OnObtainCharacter(int _nCurrentCharacterCount)
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.OBTAIN_CHARACTER, 0, _nCurrentCharacterCount);
		}

		//==============================================================
		public void OnJump(USERTASK_RUNNING_LANE_TYPE _lane)
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.JUMP, (int)_lane, 1);
		}

		//==============================================================
		public void OnJumpOver(USERTASK_ACTION_TARGET_TYPE _target)
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.JUMP_OVER, (int)_target, 1);
		}

		//==============================================================
		public void OnRoll(USERTASK_RUNNING_LANE_TYPE _lane)
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.ROLL, (int)_lane, 1);
		}

		//==============================================================
		public void OnRollUnder(USERTASK_ACTION_TARGET_TYPE _target)
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.ROLL_UNDER, (int)_target, 1);
		}

		//==============================================================
		public void OnBump(USERTASK_RUNNING_LANE_TYPE _lane, USERTASK_ACTION_TARGET_TYPE _target)
		{
			// One bump makes two events: BUMP keyed by lane and BUMP_INTO keyed by the thing hit,
			// each counting 1.
			OnProgressEvent(USERTASK_EVENT_TYPE.BUMP, (int)_lane, 1);
			OnProgressEvent(USERTASK_EVENT_TYPE.BUMP_INTO, (int)_target, 1);
		}

		//==============================================================
		public void OnCompleteDailyMission()
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.COMPLETE_DAILY_MISSION, 0, 1);
		}

		//==============================================================
		public void OnCompleteSubMission()
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.COMPLETE_SUB_MISSION, 0, 1);
		}

		//==============================================================
		public void OnBeatFriend()
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.BEAT_FRIEND, 0, 1);
		}

		//==============================================================
		public void OnBreakMyTopScore()
		{
			// Reports on the first call only; repeat calls stay silent until m_isBreakMyTopScore
			// is cleared.
			if (!m_isBreakMyTopScore)
			{
				m_isBreakMyTopScore = true;
				OnProgressEvent(USERTASK_EVENT_TYPE.BREAK_MY_TOP_SCORE, 0, 1);
			}
		}

		//==============================================================
		public void OnOpenRandomBox()
		{
			// Uses the RandomBox item ID as the target of the open event.
			OnProgressEvent(USERTASK_EVENT_TYPE.OPEN_RANDOMBOX, (int)tangent.tomrun.item.ITEM_PREDEFINED_ID.RandomBox, 1);
		}

		//==============================================================
		public void OnFacebookPoke()
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.FACEBOOK_POKE, 0, 1);
		}

		//==============================================================
		public void OnAwardHunter()
		{
			OnProgressEvent(USERTASK_EVENT_TYPE.AWARD_HUNTER, 0, 1);
		}

		//==============================================================
		public void OnObtainFriendCoin(int _count)
		{
			// Friend coins are keyed by the Coin item ID but sent under their own event type, so
			// they are not reported as OBTAIN.
			OnProgressEvent(USERTASK_EVENT_TYPE.OBTAIN_FRIEND_COIN, (int)tangent.tomrun.item.ITEM_PREDEFINED_ID.Coin, _count);
		}

		//==============================================================
		private void OnProgressEvent(USERTASK_EVENT_TYPE _eventType, int _itemID, long _count, int _resetEventType=(int)USERTASK_RESET_EVENT_TYPE.INVALID)
		{
			// Mission progress is sent before achievement progress, and both get identical
			// arguments.
			MissionManager.Instance.OnProgressEvent(((int)_eventType), _itemID, _count, _resetEventType);
			AchievementManager.Instance.OnProgressEvent(((int)_eventType), _itemID, _count, _resetEventType);
		}

		//==============================================================
		private void OnResetEvent(USERTASK_RESET_EVENT_TYPE _resetEventType)
		{
			// Forwards a reset event to both systems in the same order as OnProgressEvent.
			MissionManager.Instance.OnResetEvent((int)_resetEventType);
			AchievementManager.Instance.OnResetEvnet((int)_resetEventType);
		}

		//==============================================================
		private void ResetProgressByEventType(USERTASK_EVENT_TYPE _eventType, int _itemID)
		{
			// Clears progress for one event type and item in both systems.
			MissionManager.Instance.ResetProgressByEventType((int)_eventType, _itemID);
			AchievementManager.Instance.ResetProgressByEventType((int)_eventType, _itemID);
		}
	}
}

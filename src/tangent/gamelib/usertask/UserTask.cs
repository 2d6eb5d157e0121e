using System;
using System.Collections.Generic;

namespace tangent.gamelib.usertask
{
	/// <summary>
	/// A countable goal (sub-achievement or mission): events of its type for one of its target ids advance it until
	/// CompleteCount is reached.
	/// </summary>
	public class UserTask
	{
		/// <summary>
		/// INCREMENTAL and ORDER add each event's count (ORDER tasks are advanced one after another by their owner),
		/// SINGLE_DATA takes the count as the current total, ACCUMULATED_VALUE keeps the largest total given.
		/// </summary>
		public enum PROGRESS_TYPE
		{
			INCREMENTAL,
			SINGLE_DATA,
			ACCUMULATED_VALUE,
			ORDER,
		}

		/// <summary>
		/// The not-complete state goes by three names in the code; they are one value.
		/// </summary>
		public enum STATE_TYPE
		{
			PROGRESS = 0,
			INCOMPLETE = PROGRESS,
			ACTIVE = PROGRESS,
			COMPLETE,
		}

		private readonly int m_index;
		private readonly long m_completeCount;
		private readonly int m_eventTypeID;
		private readonly HashSet<int> m_eventTargetItemIDList;
		private readonly PROGRESS_TYPE m_progressType;
		private readonly int m_resetEventTypeIDList;
		private long m_progressCount;
		private STATE_TYPE m_state;

		public UserTask(int _index, long _completeCount, int _eventTypeID, HashSet<int> _eventTargetItemIDList, PROGRESS_TYPE _progressType, int _resetEventTypeIDList)
		{
			m_index = _index;
			m_completeCount = _completeCount;
			m_eventTypeID = _eventTypeID;
			m_eventTargetItemIDList = _eventTargetItemIDList;
			m_progressType = _progressType;
			m_resetEventTypeIDList = _resetEventTypeIDList;
		}

		public int Index
		{
			get { return m_index; }
		}

		public long CompleteCount
		{
			get { return m_completeCount; }
		}

		public long ProgressCount
		{
			get { return m_progressCount; }
		}

		public bool IsComplete
		{
			get { return m_state == STATE_TYPE.COMPLETE; }
		}

		public STATE_TYPE State
		{
			get { return m_state; }
		}

		/// <summary>
		/// Returns how much the progress changed (0 when the event is not for this task). The reset type of the event
		/// is applied by the managers through OnResetEvent.
		/// </summary>
		public long OnProgressEvent(int _eventTypeID, int _itemID, long _count, int _resetEventTypeID)
		{
			if (IsComplete || IsTarget(_eventTypeID, _itemID) == false)
			{
				return 0;
			}

			long lPrevCount = m_progressCount;
			switch (m_progressType)
			{
				case PROGRESS_TYPE.SINGLE_DATA:			m_progressCount = _count; break;
				case PROGRESS_TYPE.ACCUMULATED_VALUE:	m_progressCount = Math.Max(m_progressCount, _count); break;
				default:								m_progressCount += _count; break;
			}

			if (m_progressCount >= m_completeCount)
			{
				UpdateState(m_completeCount, STATE_TYPE.COMPLETE);
			}
			return m_progressCount - lPrevCount;
		}

		/// <summary>
		/// Clears the progress of an incomplete task whose reset mask has the given type; returns the progress lost.
		/// </summary>
		public long OnResetEvent(int _resetEventTypeID)
		{
			return ((m_resetEventTypeIDList & _resetEventTypeID) != 0) ? ClearProgress() : 0;
		}

		/// <summary>
		/// Clears the progress of an incomplete task of that event and target; returns the progress lost.
		/// </summary>
		public long ResetProgressByEventType(int _eventTypeID, int _itemID)
		{
			return IsTarget(_eventTypeID, _itemID) ? ClearProgress() : 0;
		}

		public void UpdateState(long _progressCount, STATE_TYPE _state)
		{
			m_progressCount = _progressCount;
			m_state = _state;
		}

		private bool IsTarget(int _eventTypeID, int _itemID)
		{
			return m_eventTypeID == _eventTypeID && (m_eventTargetItemIDList == null || m_eventTargetItemIDList.Contains(_itemID));
		}

		private long ClearProgress()
		{
			long lPrevCount = IsComplete ? 0 : m_progressCount;
			m_progressCount -= lPrevCount;
			return lPrevCount;
		}
	}
}

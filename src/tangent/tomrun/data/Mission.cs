using System.Collections.Generic;
using tangent.gamelib.usertask;
using tangent.tomrun.item;

namespace tangent.tomrun.data
{
	/// <summary>
	/// One of the three missions of a MissionSet; Index is its slot (0..2) in the set.
	/// </summary>
	public class Mission : UserTask
	{
		/// <summary>
		/// How a mission can be skipped: by a rewarded video, or by paying in the currency whose item id the value is.
		/// </summary>
		public enum SkipType
		{
			ADS = 0,
			COIN = (int)ITEM_PREDEFINED_ID.COIN,
			PEANUT = (int)ITEM_PREDEFINED_ID.PEANUT,
		}

		private readonly string m_displayString;
		private readonly SkipType m_eSkipType;
		private readonly int m_skipPrice;

		public Mission(int _index, long _completeCount, int _eventTypeID, HashSet<int> _eventTargetItemIDList, PROGRESS_TYPE _progressType, int _resetEventTypeIDList, string _displayString, SkipType _eSkipType, int _skipPrice)
			: base(_index, _completeCount, _eventTypeID, _eventTargetItemIDList, _progressType, _resetEventTypeIDList)
		{
			m_displayString = _displayString;
			m_eSkipType = _eSkipType;
			m_skipPrice = _skipPrice;
		}

		public string DisplayString
		{
			get { return m_displayString; }
		}

		public SkipType eSkipType
		{
			get { return m_eSkipType; }
		}

		public int SkipPrice
		{
			get { return m_skipPrice; }
		}
	}
}

using System;
using System.Collections.Generic;

namespace tangent.tomrun.data
{
	/// <summary>
	/// Loads one of the mission tables (MISSIONSET, MISSION or the MISSION strings) into MissionManager, e.g.
	/// new MissionDataLoader&lt;MissionData&gt;(MissionManager.Instance.SetMissionData).
	/// </summary>
	public class MissionDataLoader<T> : DataLoader where T : CSV2ClassBase, new()
	{
		private readonly Action<List<T>> m_fnSetData;

		public MissionDataLoader(Action<List<T>> _fnSetData)
		{
			m_fnSetData = _fnSetData;
		}

		public void DataClear()
		{
			m_fnSetData(null);
		}

		public void SetData(string strCSV)
		{
			CSV2Class<T> objCSV = new CSV2Class<T>();
			objCSV.Load(strCSV);
			m_fnSetData(objCSV.All);
		}
	}
}

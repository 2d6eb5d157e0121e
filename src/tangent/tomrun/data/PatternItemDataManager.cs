/*
 * Turns pattern-item CSV rows into PatternItemData entries keyed by pattern name. A lazily built
 * singleton stores these entries and answers lookups by name. Each row's Type text becomes a
 * TomInGameObject.TYPE member, and the other columns are copied as they are.
 */
using System.Collections.Generic;
using UnityEngine;
namespace tangent.tomrun.data
{
	public class PatternItemDataCSV : CSV2ClassBase
	{
		public PatternItemDataCSV() { }
		public string PatternName { get; private set; }
		public string Type { get; private set; }
		public string PrefabName { get; private set; }
		public float posY { get; private set; }
	}

	public class PatternItemData
	{
		public string patternName;
		public TomInGameObject.TYPE type;
		public string prefabName;
		public float posY;

		public PatternItemData(PatternItemDataCSV csvInfo) {
			patternName = csvInfo.PatternName;
			// Enum.Parse is case-sensitive here, so the Type column must match a member name
			// exactly.
			type = (TomInGameObject.TYPE)System.Enum.Parse(typeof(TomInGameObject.TYPE), csvInfo.Type);
			prefabName = csvInfo.PrefabName;
			posY = csvInfo.posY;
		}
	}

	public class PatternItemDataManager : DataLoader
	{
		private static PatternItemDataManager s_objSingleton = null;
		Dictionary<string, PatternItemData> m_PatternItemDatas;

		public PatternItemDataManager()
		{
		}

		public static PatternItemDataManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new PatternItemDataManager();
				}
				return s_objSingleton;
			}
		}

		/// <summary>
		/// Empties the table but keeps it, so lookups return null until SetData runs again.
		/// </summary>
		public void DataClear()
		{
			if (m_PatternItemDatas != null)
			{
				m_PatternItemDatas.Clear();
			}
		}

		public void SetData(string strCSV)
		{
			Debug.Log("PaternItem Data Loaded : " + strCSV);
			CSV2Class<PatternItemDataCSV> csvPatternItemData = new CSV2Class<PatternItemDataCSV>();
			csvPatternItemData.Load(strCSV);
			// A CSV with no rows keeps the previous table. One with rows replaces it entirely.
			if (csvPatternItemData.All.Count > 0)
			{
				m_PatternItemDatas = new Dictionary<string, PatternItemData>();
				foreach (PatternItemDataCSV info in csvPatternItemData.All)
				{
					// If a pattern name repeats, the last row wins.
					m_PatternItemDatas[info.PatternName] = new PatternItemData(info);
				}
			}
		}

		/// <summary>
		/// A null, empty or unknown name returns null.
		/// </summary>
		public PatternItemData GetPatternItemData(string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;
 			if (m_PatternItemDatas.ContainsKey(name)) {
				return m_PatternItemDatas[name];
			}else{
				return null;
			}
		}


	}
}

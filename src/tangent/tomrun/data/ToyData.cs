/*
 * Loads toy definitions from CSV text and keeps them in a lazily created singleton keyed by item
 * ID. SetData parses the text into ToyDataFormCSV rows and turns each row's ToyID name into an
 * ITEM_PREDEFINED_ID. It stores a ToyData holding that ID and its prefab name. Lookups then return
 * prefab names by ID or as a list.
 */
using System.Collections.Generic;
using System;

using tangent.tomrun.item;

namespace tangent.tomrun.data
{
	public class ToyData
	{
		public tangent.tomrun.item.ITEM_PREDEFINED_ID ToyID;
		public string PrefabName;

		public ToyData( ToyDataFormCSV csvinfo )
		{
			// Enum.Parse matches the enum name case-sensitively and throws on a name the enum
			// lacks.
			ToyID = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), csvinfo.ToyID);
			PrefabName = csvinfo.PrefabGameModelFile;
		}
	}

	public class ToyDataFormCSV : CSV2ClassBase
	{
		public string ToyID { get; private set; }
		public string PrefabGameModelFile { get; private set; }

		public ToyDataFormCSV()
		{
		}
	}

	public class ToyDataManager : DataLoader
	{
		private static ToyDataManager s_objSingleton = null;

		private Dictionary<ITEM_PREDEFINED_ID, ToyData> m_dicToyDataList;

		//==============================================================
		private ToyDataManager()
		{
			m_dicToyDataList = new Dictionary<ITEM_PREDEFINED_ID, ToyData>();
		}

		//==============================================================
		public static ToyDataManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new ToyDataManager();
				}

				return s_objSingleton;
			}
		}

		//==============================================================
		public void DataClear()
		{
			if (m_dicToyDataList != null)
				m_dicToyDataList.Clear();
		}

		//==============================================================
		public void SetData(string strCSV)
		{
			CSV2Class<ToyDataFormCSV> objCSV2Class = new CSV2Class<ToyDataFormCSV>();
			objCSV2Class.Load(strCSV);

			List<ToyDataFormCSV> arrToyDataCSV = objCSV2Class.All;
			// Existing entries are kept, so for a duplicate ID, whether from this text or an
			// earlier call, the first row wins. An unknown ToyID throws and stops the loop,
			// leaving the rows added so far in place.
			foreach (ToyDataFormCSV objToy in arrToyDataCSV)
			{
				ITEM_PREDEFINED_ID enumToyID = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), objToy.ToyID);
				if (!m_dicToyDataList.ContainsKey(enumToyID))
				{
					m_dicToyDataList.Add(enumToyID, new ToyData(objToy));
				}
			}
		}

		//==============================================================
		public Dictionary<ITEM_PREDEFINED_ID, ToyData> GetToyDataList()
		{
			// Returns the live dictionary, so changes made by callers affect the manager.
			return m_dicToyDataList;
		}

		public List<string> GetToyPrefabNameList()
		{
			List<string> resultList = new List<string>();

			// Order follows dictionary enumeration, not the CSV order.
			foreach (KeyValuePair<ITEM_PREDEFINED_ID, ToyData> element in m_dicToyDataList)
			{
				resultList.Add(element.Value.PrefabName);
			}

			return resultList;
		}

		public string GetToyPrefabName( ITEM_PREDEFINED_ID toyId )
		{
			if (m_dicToyDataList.ContainsKey(toyId))
			{
				return m_dicToyDataList[toyId].PrefabName;
			}

			// Empty string, not null, for an unknown ID.
			return String.Empty;
		}
	}
}

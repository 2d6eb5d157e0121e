/*
 * Builds vehicle definitions from two CSV sources, vehicle options and per-language display names,
 * and keeps them in a lazily created singleton keyed by vehicle ID. Each option row becomes a
 * VehicleOptionData attached to a VehicleData for its ID. The two sources can load in either
 * order. Display strings that arrive before any vehicle exists are held and applied at the end of
 * the next SetData. Strings that arrive later are applied at once through VehicleDataStringLoader.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using tangent.gamelib.localization;
using tangent.tomrun.item;

namespace tangent.tomrun.data
{
	public class VehicleOptionData
	{
		public static char[]	multipleSkillDelimiterCharList	= { ';' };

		////Private Member///////
		private int m_vehicleID;
		private string m_prefabUIModelFile;
		private string m_prefabGameModelFile;

		private int m_price;
		private ITEM_PREDEFINED_ID m_paymentType;

		private VehicleSkillType m_skillType;

		//==============================================================
		public VehicleOptionData(VehicleDataFromCSV _objCsv)
		{
			m_vehicleID = _objCsv.VehicleID;
			m_prefabUIModelFile = _objCsv.PrefabUIModelFile;
			m_prefabGameModelFile = _objCsv.PrefabGameModelFile;
			// PaymentType must be an exact ITEM_PREDEFINED_ID name; Enum.Parse throws otherwise.
			m_paymentType = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), _objCsv.PaymentType, false);
			m_price = _objCsv.Price;

			// An empty or null Skills cell leaves m_skillType at the enum's zero value.
			if (_objCsv.Skills != null && _objCsv.Skills.Length > 0)
			{
				m_skillType = (VehicleSkillType)Enum.Parse(typeof(VehicleSkillType), _objCsv.Skills, false);
			}
		}

		public int VehicleID { get { return m_vehicleID; } }
		public string PrefabUIModelFile { get { return m_prefabUIModelFile; } }
		public string PrefabGameModelFile { get { return m_prefabGameModelFile; } }

		public int Price { get { return m_price; } }
		public ITEM_PREDEFINED_ID PaymentType { get { return m_paymentType; } }

		public VehicleSkillType SkillType { get { return m_skillType; } }
	}

	public class VehicleData
	{
		////Private Member///////
		private int m_ID;
		private string m_displayString;

		private VehicleOptionData m_option;

		//==============================================================
		public VehicleData(int _ID)
		{
			m_ID = _ID;
		}

		public int ID { get { return m_ID; } }

		public string DisplayString
		{
			get
			{
				return m_displayString;
			}

			// Written by VehicleDataManager.ApplyDisplayString; stays null until a matching
			// display row is applied.
			internal set
			{
				m_displayString = value;
			}
		}

		//==============================================================
		public void AddOption(VehicleOptionData _optionData)
		{
			// Replaces any earlier option, so a vehicle holds only the last row read for its ID.
			m_option = _optionData;
		}

		//==============================================================
		public VehicleOptionData GetOption()
		{
			return m_option;
		}
	}

	public class VehicleDataFromCSV : CSV2ClassBase
	{
		//==============================================================
		public VehicleDataFromCSV()
		{
		}
		public int VehicleID { get; private set; }
		public int Index { get; private set; }

		public string PrefabUIModelFile { get; private set; }
		public string PrefabGameModelFile { get; private set; }
		public string PaymentType { get; private set; }
		public int Price { get; private set; }
		public string Skills { get; private set; }
	}

	public class VehicleDataStringLoader : DataLoader
	{
		public VehicleDataStringLoader()
		{
		}

		public void DataClear()
		{
		}

		//==============================================================
		public void SetData(string strCSV)
		{
			// Rows are handed over whole, and VehicleDataManager decides whether to apply them now
			// or later.
			CSV2Class<DisplayStringCSV> objCSV2Class = new CSV2Class<DisplayStringCSV>();
			objCSV2Class.Load(strCSV);

			// Key는 Vehicle ID이다.
			VehicleDataManager.Instance.ApplyDisplayString(objCSV2Class.All);
		}
	}

	public class VehicleDataManager : DataLoader
	{
		private Dictionary<int, VehicleData> m_dicVehicleData;
		private List<DisplayStringCSV> m_displayStringCSVList;

		private VehicleDataManager()
		{
			m_dicVehicleData = new Dictionary<int, VehicleData>();
		}

		public static VehicleDataManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new VehicleDataManager();
				}
				return s_objSingleton;
			}
		}

		public static string VehicleIDString(int nVehicleID)
		{
			return nVehicleID.ToString();
		}

		public void DataClear()
		{
			// Also drops any pending display strings.
			if (m_dicVehicleData != null)
			{
				m_dicVehicleData.Clear();
			}

			if (m_displayStringCSVList != null)
			{
				m_displayStringCSVList.Clear();
			}
		}

		public void SetData(string strCSV)
		{
			Debug.Log("Vehicle Data Loaded : " + strCSV);

			CSV2Class<VehicleDataFromCSV> objVehicleDataCSV = new CSV2Class<VehicleDataFromCSV>();
			objVehicleDataCSV.Load(strCSV);

			foreach (VehicleDataFromCSV objCSVData in objVehicleDataCSV.All)
			{
				VehicleOptionData objVehicleOptionData = new VehicleOptionData(objCSVData);

				// Reuses an existing VehicleData for a repeated ID, so reloading updates entries
				// in place instead of adding new ones.
				VehicleData objVehicleData = GetVehicleData(objVehicleOptionData.VehicleID);
				if (objVehicleData == null)
				{
					objVehicleData = new VehicleData(objVehicleOptionData.VehicleID);
					m_dicVehicleData[objVehicleData.ID] = objVehicleData;
				}

				objVehicleData.AddOption(objVehicleOptionData);
			}


			// Applies display strings that were held because they arrived before any vehicle
			// existed.
			if (m_displayStringCSVList != null)
			{
				ApplyDisplayString(m_displayStringCSVList);
			}
		}

		public void ApplyDisplayString(List<DisplayStringCSV> _displayStringCSVList)
		{
			if (_displayStringCSVList == null)
			{
				return;
			}

			// With no vehicles yet, the list is kept for SetData to apply. Otherwise it is applied
			// now and the pending list is cleared.
			if (m_dicVehicleData != null && m_dicVehicleData.Count > 0)
			{
				// Parsed outside the per-row try, so a language name the enum lacks throws out of
				// the method before any row is applied.
				SUPPORTED_LANGUAGE_TYPE type = (SUPPORTED_LANGUAGE_TYPE)System.Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), LocalizationManager.Instance.Language, false);

				for (int i = 0; i < _displayStringCSVList.Count; ++i)
				{
					// A row whose ID is not an integer, or that throws for any other reason, is
					// skipped; IDs with no matching vehicle are ignored.
					try
					{
						DisplayStringCSV objCSV = _displayStringCSVList[i];
						int nID = System.Convert.ToInt32(objCSV.ID);
						VehicleData objVehicleData = null;
						if (m_dicVehicleData.TryGetValue(nID, out objVehicleData))
						{
							objVehicleData.DisplayString = objCSV.GetStringByLanguage(type);
						}
					}
					catch { }
				}
				m_displayStringCSVList = null;
			}
			else
			{
				m_displayStringCSVList = _displayStringCSVList;
			}
		}

		public VehicleData GetVehicleData(int _ID)
		{
			VehicleData objVehicleData = null;
			// Null for an unknown ID.
			m_dicVehicleData.TryGetValue(_ID, out objVehicleData);

			return objVehicleData;
		}

		public VehicleData[] GetVehicleDataList()
		{
			// Returns a fresh array in dictionary enumeration order; editing it does not change
			// the manager.
			VehicleData[] arr = new VehicleData[m_dicVehicleData.Keys.Count];
			m_dicVehicleData.Values.CopyTo(arr, 0);

			return arr;
		}

		private static VehicleDataManager s_objSingleton = null;
	}
}

using UnityEngine;
using System.Collections.Generic;
using tangent.gamelib.localization;

namespace tangent.tomrun.data
{
    /// <summary>
    /// Holds vehicle rows keyed by vehicle ID, plus localized names that may arrive before or after
    /// the vehicle rows.
    /// </summary>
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
            if (m_dicVehicleData != null)
            {
                m_dicVehicleData.Clear();
            }

            if (m_displayStringCSVList != null)
            {
                m_displayStringCSVList.Clear();
            }
        }

        /// <summary>
        /// Each CSV row becomes one option; rows sharing a vehicle ID are merged into a single
        /// VehicleData, so the same ID appearing several times is expected.
        /// </summary>
        public void SetData(string strCSV)
        {
            Debug.Log("Vehicle Data Loaded : " + strCSV);

            CSV2Class<VehicleDataFromCSV> objVehicleDataCSV = new CSV2Class<VehicleDataFromCSV>();
            objVehicleDataCSV.Load(strCSV);

            foreach (VehicleDataFromCSV objCSVData in objVehicleDataCSV.All)
            {
                VehicleOptionData objVehicleOptionData = new VehicleOptionData(objCSVData);

                VehicleData objVehicleData = GetVehicleData(objVehicleOptionData.VehicleID);
                if (objVehicleData == null)
                {
                    objVehicleData = new VehicleData(objVehicleOptionData.VehicleID);
                    m_dicVehicleData[objVehicleData.ID] = objVehicleData;
                }

                objVehicleData.AddOption(objVehicleOptionData);
            }


            // Names that arrived before any vehicle data were parked in m_displayStringCSVList;
            // apply them now that the dictionary is filled.
            if (m_displayStringCSVList != null)
            {
                ApplyDisplayString(m_displayStringCSVList);
            }
        }

        /// <summary>
        /// If no vehicle data is loaded yet, the list is stored and applied later by SetData;
        /// otherwise it is applied at once and the stored copy dropped.
        /// </summary>
        public void ApplyDisplayString(List<DisplayStringCSV> _displayStringCSVList)
        {
            if (_displayStringCSVList == null)
            {
                return;
            }

            if (m_dicVehicleData != null && m_dicVehicleData.Count > 0)
            {
                // The current language string must match a SUPPORTED_LANGUAGE_TYPE name exactly
                // (case-sensitive), or Enum.Parse throws here.
                SUPPORTED_LANGUAGE_TYPE type = (SUPPORTED_LANGUAGE_TYPE)System.Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), LocalizationManager.Instance.Language, false);

                for (int i = 0; i < _displayStringCSVList.Count; ++i)
                {
                    // A row whose ID is not an integer is skipped silently instead of stopping the
                    // remaining rows.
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

        /// <summary>
        /// Returns null when the ID is unknown.
        /// </summary>
        public VehicleData GetVehicleData(int _ID)
        {
            VehicleData objVehicleData = null;
            m_dicVehicleData.TryGetValue(_ID, out objVehicleData);

            return objVehicleData;
        }

        /// <summary>
        /// Returns a fresh array copy, so callers can't alter the dictionary through it.
        /// </summary>
        public VehicleData[] GetVehicleDataList()
        {
            VehicleData[] arr = new VehicleData[m_dicVehicleData.Keys.Count];
            m_dicVehicleData.Values.CopyTo(arr, 0);

            return arr;
        }

        private static VehicleDataManager s_objSingleton = null;
    }
}

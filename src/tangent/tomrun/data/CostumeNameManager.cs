/*
 * Loads costume names in every language from CSV and keeps, for each row, the name from the column
 * matching the current language. CostumeNameDataFromCSV receives each row by column name. SetData
 * finds the property whose name equals LocalizationManager.Instance.Language, falls back to
 * English, and stores a CostumeNameData pairing the text CostumeID with that name. GetNameByID
 * then searches that list.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using tangent.gamelib.localization;

namespace tangent.tomrun.data
{
    public class CostumeNameManager : DataLoader
    {
        /// <summary>
        /// Pairs a costume ID string with its name in the chosen language.
        /// </summary>
        private class CostumeNameData
        {
            public string CostumeID;
            public string Name;
    
            public CostumeNameData(string strID, string strName)
            {
                CostumeID = strID;
                Name = strName;
            }
        }

        public class CostumeNameDataFromCSV : CSV2ClassBase
        {
            public CostumeNameDataFromCSV()
            {
            }

            /// <summary>
            /// CostumeID is read as text, so IDs are matched exactly as written in the CSV.
            /// </summary>
            public string CostumeID { get; private set; }

            public string Korean { get; private set; }
            public string English { get; private set; }
            public string Japanese { get; private set; }
            public string ChineseSimplified { get; private set; }
            public string ChineseTraditional { get; private set; }

            public string German { get; private set; }
            public string Italian { get; private set; }
            public string Spanish { get; private set; }
            public string French { get; private set; }
            public string Indonesian { get; private set; }
            public string Portuguese { get; private set; }
            public string Vietnamese { get; private set; }
            public string Turkish { get; private set; }
            public string Thai { get; private set; }
            public string Russian { get; private set; }
            public string Hindi { get; private set; }
        }

        private static CostumeNameManager s_objSingleton = null;
        private List<CostumeNameData> m_listCostumeNameData;

        private const string DEFAULT_LANGUAGE = "English";

        private CostumeNameManager()
        {

        }

        static public CostumeNameManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new CostumeNameManager();
                }
                return s_objSingleton;
            }
        }

        /// <summary>
        /// Clearing keeps the list, so GetNameByID afterward returns null instead of throwing.
        /// </summary>
        public void DataClear()
        {
            if (m_listCostumeNameData != null)
                m_listCostumeNameData.Clear();
        }

        public void SetData(string strCSV)
        {
            Debug.Log("Costume Name Loaded : " + strCSV);

            CSV2Class<CostumeNameDataFromCSV> objCSV = new CSV2Class<CostumeNameDataFromCSV>();
            objCSV.Load(strCSV);
            List<CostumeNameDataFromCSV> listCostumeNameDataCSV = objCSV.All;

            // The lookup runs even for a CSV with no rows, unlike CharacterNameManager, which
            // skips it in that case.
            PropertyInfo pi = typeof(CostumeNameDataFromCSV).GetProperty(LocalizationManager.Instance.Language, BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);
            if (pi == null)
            {
                Debug.Log("There's no available string data for system language : " + LocalizationManager.Instance.Language);
                pi = typeof(CostumeNameDataFromCSV).GetProperty(DEFAULT_LANGUAGE, BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);
            }

            if (pi == null)
            {
                // there must be at least English(or the default) column...
                Debug.LogError("There's no available string data for default language : " + DEFAULT_LANGUAGE);
                Debug.Break();
            }

            // A new list is made on each call, so a second SetData replaces the names rather than
            // adding to them.
            m_listCostumeNameData = new List<CostumeNameData>();
            foreach (CostumeNameDataFromCSV costumeNameDataCSV in listCostumeNameDataCSV)
            {
                // A blank cell gives an empty name; a language column the CSV lacks leaves null.
                CostumeNameData costumeNameData = new CostumeNameData(costumeNameDataCSV.CostumeID, pi.GetValue(costumeNameDataCSV, null) as string);
                m_listCostumeNameData.Add(costumeNameData);
            }
        }

        /// <summary>
        /// Searches linearly and returns the first row with this exact ID, or null; SetData must
        /// have run first, since the list is null before that.
        /// </summary>
        public string GetNameByID(string strID)
        {
            foreach (CostumeNameData data in m_listCostumeNameData)
            {
                // The comparison is ordinal, so "3_2" and "03_2" are different IDs.
                if (data.CostumeID == strID)
                {
                    return data.Name;
                }
            }
            return null;
        }
    }
}

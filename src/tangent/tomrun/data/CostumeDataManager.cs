/*
 * Singleton that groups costume rows by CharacterID. SetData parses the CSV, wraps each row in
 * CostumeData and appends it to that character's list in CSV order, and the getters read from that
 * dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using tangent.gamelib.localization;

namespace tangent.tomrun.data
{
    public class CostumeDataManager : DataLoader
    {
        private static CostumeDataManager s_objSingleton = null;
    
        private Dictionary<int, List<CostumeData>> m_dicCostumeData;

        private CostumeDataManager()
        {
            m_dicCostumeData = new Dictionary<int, List<CostumeData>>();
        }

        static public CostumeDataManager Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new CostumeDataManager();
                }
                return s_objSingleton;
            }
        }

        /// <summary>
        /// Clear keeps the dictionary object, so a later SetData fills it again.
        /// </summary>
        public void DataClear()
        {
            if (m_dicCostumeData != null)
                m_dicCostumeData.Clear();
        }

        public void SetData(string strCSV)
        {
            Debug.Log("Costume Data Loaded : " + strCSV);

            CSV2Class<CostumeDataFromCSV> objCSV = new CSV2Class<CostumeDataFromCSV>();
            objCSV.Load(strCSV);
            List<CostumeDataFromCSV> listCostumeDataCSV = objCSV.All;

            // Rows are appended to lists already present, so a second SetData without DataClear
            // adds every costume again.
            foreach (CostumeDataFromCSV costumeDataCSV in listCostumeDataCSV)
            {
                if (!m_dicCostumeData.ContainsKey(costumeDataCSV.CharacterID))
                {
                    m_dicCostumeData.Add(costumeDataCSV.CharacterID, new List<CostumeData>());
                }
                m_dicCostumeData[costumeDataCSV.CharacterID].Add(new CostumeData(costumeDataCSV));
            }
        }
                
        public List<CostumeData> GetCostumeDataByCharacterID(int nCharacterID)
        {
            // Throws KeyNotFoundException for a character with no costume rows.
            return m_dicCostumeData[nCharacterID];
        }

        /// <summary>
        /// Returns the first costume with a matching ID, or null when the character has none with
        /// that ID.
        /// </summary>
        public CostumeData GetCostumeData(int nCharacterID, int nCostumeID)
        {
            List<CostumeData> costumeList = Instance.GetCostumeDataByCharacterID(nCharacterID);
            foreach (CostumeData costumeData in costumeList)
            {
                if (costumeData.CostumeID == nCostumeID)
                {
                    return costumeData;
                }
            }
            return null;
        }

        public static string CostumeIDString(int nCharacterID, int nCostumeID)
        {
            // For character 3 and costume 2 this gives "3_2".
            return nCharacterID.ToString() + "_" + nCostumeID.ToString();
        }
    }
}

/*
 * Loads instant-item duration rows from CSV text and looks up durations by item ID and upgrade
 * level. SetData appends rows, so loading twice without DataClear keeps both sets, and the first
 * match in load order wins.
 */
using System.Collections.Generic;
using UnityEngine;
using tangent.tomrun.item;

namespace tangent.tomrun.data
{
	public class InstantItemDurationDataManager : DataLoader
	{
		/// <summary>
		/// Searched linearly on every GetDuration call.
		/// </summary>
		private List<InstantItemDurationData> 	m_aInstantItemDurationData = new List<InstantItemDurationData>();
		
		private static InstantItemDurationDataManager s_objSingleton		= null;

		private InstantItemDurationDataManager() {}
		
		public static InstantItemDurationDataManager Instance {
			get {
				if (s_objSingleton == null) {
					s_objSingleton = new InstantItemDurationDataManager ();
				}
				return s_objSingleton;
			}
		}
		
		public void DataClear()
		{
			if (m_aInstantItemDurationData != null) {
				m_aInstantItemDurationData.Clear ();
			}
		}
		
		public void SetData(string strCSV)
		{
			Debug.Log ("Instant-Item Duration Data Loaded : " + strCSV);
			
			CSV2Class<InstantItemDurationDataFromCSV> objCSVLoader = new CSV2Class<InstantItemDurationDataFromCSV> ();
			objCSVLoader.Load (strCSV);
			
			// Each parsed row is converted at once, so a bad ID is reported during loading.
			for(int i=0; i<objCSVLoader.All.Count; i++) {
				InstantItemDurationDataFromCSV objDataFromCSV = objCSVLoader.All[i];
				m_aInstantItemDurationData.Add(new InstantItemDurationData(objDataFromCSV));
			}
		}
		
		public float GetDuration(ITEM_PREDEFINED_ID eID, int nUpgrade)
		{
			// The int upgrade is widened to long to match the stored rows.
			return this.GetDuration ((int)eID, nUpgrade);
		}

		public float GetDuration(int nItemID, long lUpgrade)
		{
			// Both ID and upgrade must match exactly; there is no fallback to a lower upgrade
			// level.
			foreach(InstantItemDurationData objElement in m_aInstantItemDurationData) {
				if(objElement.ID == nItemID && objElement.Upgrade == lUpgrade) {
					return objElement.Duration;
				}
			}

			Debug.LogError("No Duration Data : " + nItemID.ToString() + ", " + lUpgrade.ToString());
			// Debug.Break pauses the Unity editor so a missing row is noticed, and 0 is then
			// returned as the duration.
			Debug.Break();
			
			return 0.0f;
		}
	}
}

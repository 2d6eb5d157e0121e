/*
 * Keeps the loaded country table in a lazily created singleton and matches the device's country to
 * a row in it. The device code comes from Android's telephony service through Unity's Java bridge.
 * Each call that reads that code also refreshes SharedData.currentMCC as a side effect.
 * SetCountryDataArray must run before any lookup, because both lookup loops iterate the stored
 * list directly.
 */
namespace tangent.tomrun.data {
	public class CountryDataManager {
		private CountryDataManager() {}
		public static CountryDataManager Instance {
			get { 
				if( s_objSingleton == null ) {
					s_objSingleton = new CountryDataManager();
				}
				
				return s_objSingleton;
			}
		}
		/// <summary>
		/// This field is public, so code outside the class can read or assign it; Instance creates
		/// a new manager only while it is null.
		/// </summary>
		public static CountryDataManager s_objSingleton = null;

		//////////////////
		// interfaces. //
		/////////////////////////////////////////////////////////////////////////////////////
		private System.Collections.Generic.List< CountryData > m_aCountryData = null;
		public System.Collections.Generic.List< CountryData > CountryDataArray {
			get {
				return m_aCountryData;
			}
		}

		public void SetCountryDataArray( System.Collections.Generic.List< CountryData > aCountryData ) {
			m_aCountryData = aCountryData;
		}

		private CountryData GetCountryDataByCode( string strCountryCode ) {
			// Table codes are compared in upper case, so a network value of "kr" matches a row
			// whose Code is "KR". A row stored with a lower-case code would never match.
			strCountryCode = strCountryCode.ToUpper();
			foreach( CountryData objCountryData in m_aCountryData ) {
				if( objCountryData.Code == strCountryCode ) {
					return objCountryData;
				}
			}
			
			return null;
		}

		public CountryData GetCountryDataByID( int nID ) {
			// A linear scan that returns the first row with this ID. Rows after it with the same
			// ID are never returned, and null comes back when no row matches.
			foreach( CountryData objCountryData in m_aCountryData ) {
				if( objCountryData.ID == nID ) {
					return objCountryData;
				}
			}
			
			return null;
		}

		/// <summary>
		/// Reads the network country, records it in SharedData and looks it up in the table; 0 when
		/// there is no network country or it is not in the table.
		/// </summary>
		public int GetSystemCountryID() {
			string strCountryCode = GetSystemCountryCode();

			CountryData objCountryData = GetCountryDataByCode( strCountryCode );
			int nID = objCountryData != null ? objCountryData.ID : 0;

			return nID;
		}

		/// <summary>
		/// Called only for its side effect. The code is discarded, but GetSystemCountryCode still
		/// writes it to SharedData.currentMCC.
		/// </summary>
		public void GetMCC() {
			GetSystemCountryCode();
		}


		///////////////////
		// local method. //
		/////////////////////////////////////////////////////////////////////////////////////
		private UnityEngine.AndroidJavaObject GetActivity() { 
			// The using block disposes only the UnityPlayer class handle. The returned activity
			// object is disposed by the caller's own using.
			using( UnityEngine.AndroidJavaClass cls_UnityPlayer = new UnityEngine.AndroidJavaClass( "com.unity3d.player.UnityPlayer" ) ) { 
				return cls_UnityPlayer.GetStatic< UnityEngine.AndroidJavaObject >("currentActivity"); 
			} 
		}

		private string GetSystemCountryCode() { 
			string strCountryCode = string.Empty;
			using( UnityEngine.AndroidJavaObject objActivity = GetActivity() )
			using( UnityEngine.AndroidJavaObject jo = objActivity.Call< UnityEngine.AndroidJavaObject > ("getSystemService", new object[]{"phone"}) ) {
				strCountryCode = jo.Call< string >("getNetworkCountryIso");
			}
			SharedData.Instance.currentMCC = strCountryCode;
			return strCountryCode;
		}
	}
}

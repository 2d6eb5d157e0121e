/*
 * Serves configuration values by key from the list the loader sets. Values are returned as text or
 * parsed to int or float.
 */
namespace tangent.tomrun.data {
	public class EtcConfigManager {
		#region singleton.
		private EtcConfigManager() {
		}
		
		public static EtcConfigManager Instance {
			get { 
				if( s_objSingleton == null ) {
					s_objSingleton = new EtcConfigManager();
				}
				
				return s_objSingleton;
			}
		}
		private static EtcConfigManager s_objSingleton = null;
		#endregion singleton.
		
		
		//////////////////
		// interfaces. //
		/////////////////////////////////////////////////////////////////////////////////////
		private System.Collections.Generic.List<EtcConfigData> m_aConfigData = null;
		public void SetData( System.Collections.Generic.List<EtcConfigData> aConfigData ) {
			m_aConfigData = aConfigData;
		}
		
		
		public int GetInteger( string strKey ) {
			// A missing key yields an empty string, which int.Parse rejects with an exception.
			// Parsing uses the current culture.
			return int.Parse( GetValue( strKey ) );
		}
		
		/// <summary>
		/// The data writes decimals with a dot, so they are read the same whatever the device locale.
		/// </summary>
		public float GetFloat( string strKey ) {
			return float.Parse( GetValue( strKey ), System.Globalization.CultureInfo.InvariantCulture );
		}
		
		public string GetString( string strKey ) {
			return GetValue( strKey );
		}
		
		private string GetValue( string strKey ) {
			// A linear scan that returns the first matching key. SetData must have supplied a
			// list, since iterating a null list throws.
			foreach( var configData in m_aConfigData ) {
				if( configData.Key == strKey ) {
					return configData.Value;
				}
			}
			return string.Empty;
		}
	}
}

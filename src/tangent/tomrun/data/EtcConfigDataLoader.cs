/*
 * Parses key–value config CSV and hands the rows to EtcConfigManager; clearing sets its list to
 * null.
 */
namespace tangent.tomrun.data {
	public class EtcConfigDataLoader : DataLoader {
		public void DataClear() {
			EtcConfigManager.Instance.SetData( null );
		}
		
		public void SetData( string strCSV ) {
			// set.
			CSV2Class< EtcConfigData > objDataManager = new CSV2Class< EtcConfigData >(); 
			objDataManager.Load( strCSV );
			
			EtcConfigManager.Instance.SetData( objDataManager.All );
		}
	}
}

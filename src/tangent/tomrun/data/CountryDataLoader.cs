/*
 * Parses country CSV text into CountryData rows and hands the whole list to the CountryDataManager
 * singleton; clearing stores null instead.
 */
namespace tangent.tomrun.data {
	public class CountryDataLoader : DataLoader {
		public void DataClear() {
			CountryDataManager.Instance.SetCountryDataArray( null );
		}
		
		public void SetData( string strCSV ) {
			// set.
			CSV2Class< CountryData > objDataManager = new CSV2Class< CountryData >(); 
			objDataManager.Load( strCSV );
			
			CountryDataManager.Instance.SetCountryDataArray( objDataManager.All );
		}
	}
}

/*
 * Parses earn-coin CSV and passes the rows to EarnCoinManager, which filters them; clearing passes
 * null, which empties the current list.
 */
namespace tangent.tomrun.data {
	public class EarnCoinDataLoader : DataLoader {
		public void DataClear() {
			EarnCoinManager.Instance.SetData( null );
		}
		
		public void SetData( string strCSV ) {
			// set.
			CSV2Class< EarnCoinData > objDataManager = new CSV2Class< EarnCoinData >(); 
			objDataManager.Load( strCSV );
			
			EarnCoinManager.Instance.SetData( objDataManager.All );
        }
	}
}

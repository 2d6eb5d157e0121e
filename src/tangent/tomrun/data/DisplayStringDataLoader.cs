/*
 * Pairs a string sheet ID with a category and forwards loaded CSV text to DisplayStringManager
 * under that category. DataClear does nothing, so phrases loaded earlier stay registered.
 */
namespace tangent.tomrun.data {
	public class DisplayStringDataLoader : DataLoader {
		public readonly DataGID.StringDataGID DataGid;
		public readonly DISPLAYSTRING_CATEGORY_TYPE CategoryType;

		public DisplayStringDataLoader( DataGID.StringDataGID _dataGid, DISPLAYSTRING_CATEGORY_TYPE _categoryType ) {
			DataGid = _dataGid;
			CategoryType = _categoryType;
		}
		
		public void DataClear() {

		}
		
		public void SetData( string _strCSV ) {
			DisplayStringManager.Instance.SetDataFromCSVString( CategoryType, _strCSV );
		}
	}
}

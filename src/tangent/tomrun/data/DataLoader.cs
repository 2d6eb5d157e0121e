namespace tangent.tomrun.data
{
	/// <summary>
	/// A data table's loader: LoadData clears every loader first, then hands each its table text.
	/// </summary>
	public interface DataLoader
	{
		void DataClear();
		void SetData(string strCSV);
	}
}

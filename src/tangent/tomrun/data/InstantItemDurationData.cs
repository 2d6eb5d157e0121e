/*
 * One duration row per instant item and upgrade level, with the item ID converted to an int when
 * the row is built.
 */
namespace tangent.tomrun.data
{
	public class InstantItemDurationData
	{
		public int ID;
		public long Upgrade;
		public float Duration;
		
		public InstantItemDurationData(InstantItemDurationDataFromCSV objDataFromCSV)
		{
			this.ID = ItemDataCSV.ConvertItemId(objDataFromCSV.ID);
			this.Upgrade = objDataFromCSV.Upgrade;
			this.Duration = objDataFromCSV.Duration;
		}
	}
}

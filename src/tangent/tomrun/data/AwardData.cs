namespace tangent.tomrun.data
{
	public class AwardData
	{
		/// <summary>
		/// Award grade, by the index of the sub-achievement rewarded.
		/// </summary>
		public enum DATA_TYPE
		{
			BRONZE = 0,
			SILVER = 1,
			GOLD = 2,
		}
	}
}

/*
 * Raw CSV row of instant-item durations; the ID stays as text until it is converted.
 */
namespace tangent.tomrun.data
{
	public class InstantItemDurationDataFromCSV : CSV2ClassBase
	{
		public string ID		{ get; private set; }
		public long Upgrade		{ get; private set; }
		public float Duration	{ get; private set; }
		
		public InstantItemDurationDataFromCSV()
		{
			
		}
	}
}

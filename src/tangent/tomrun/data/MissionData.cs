namespace tangent.tomrun.data
{
	/// <summary>
	/// One row of the MISSION table. EventType, TargetItemIDList and ResetEventType are read like the achievement
	/// table's; SkipType is a Mission.SkipType name (ADS, COIN, PEANUT) and SkipPrice its price.
	/// </summary>
	public class MissionData : CSV2ClassBase
	{
		public int ID { get; private set; }
		public string EventType { get; private set; }
		public string TargetItemIDList { get; private set; }
		public string ResetEventType { get; private set; }
		public long CompleteCount { get; private set; }
		public string SkipType { get; private set; }
		public int SkipPrice { get; private set; }
	}
}

namespace tangent.tomrun.data
{
	/// <summary>
	/// One row of the MISSIONSET table: a set of three missions (MISSION table IDs) and its reward. Sets are played in
	/// row order.
	/// </summary>
	public class MissionSetData : CSV2ClassBase
	{
		public int Index { get; private set; }
		public int MissionID1 { get; private set; }
		public int MissionID2 { get; private set; }
		public int MissionID3 { get; private set; }

		/// <summary>
		/// Score multiplier level (S_MULTIPLY_SCORE count) reached when the set is complete.
		/// </summary>
		public long RewardResultCount { get; private set; }

		/// <summary>
		/// PEANUTs given when the set is complete.
		/// </summary>
		public long RewardKeyCount { get; private set; }
	}
}

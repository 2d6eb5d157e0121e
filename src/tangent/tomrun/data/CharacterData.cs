/*
 * One character CSV row, filled by column name: ID and voice pitch.
 */
namespace tangent.tomrun.data
{
    public class CharacterData : CSV2ClassBase
    {
        public CharacterData()
		{
		}

		public int CharacterID { get; private set; }
		public float VoicePitch { get; private set; }
	}
}

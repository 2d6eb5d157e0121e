/*
 * Holds one daily mission row: an ID and the word whose letters are collected.
 */
namespace tangent.tomrun.data {
	public class DailyMissionData : CSV2ClassBase {
		public int ID {
			get;
			private set;
		}
		
		public string Text {
			get;
			private set;
		}
	}
}

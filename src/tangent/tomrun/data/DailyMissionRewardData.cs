/*
 * Holds one daily reward row: an item ID name and a count. DailyMissionDataManager picks the row
 * by its position for each streak day.
 */
namespace tangent.tomrun.data {
	public class DailyMissionRewardData : CSV2ClassBase {
		public int ID {
			get;
			private set;
		}
		public string RewardItemID {
			get;
			private set;
		}

		public int RewardItemCount {
			get;
			private set;
		}
	}
}

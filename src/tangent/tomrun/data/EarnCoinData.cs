/*
 * Holds one earn-coin offer row: availability flag, ID, icon, title, description, reward item ID
 * name and count, and a URI. EarnCoinManager keeps only rows whose Available is 1.
 */
namespace tangent.tomrun.data {
	public class EarnCoinData : CSV2ClassBase {
		public int Available {
			get;
			private set;
        }
		public string ID {
			get;
			private set;
        }
        public string ItemIconID {
			get;
			private set;
        }
		public string Title {
			get;
			private set;
        }
		public string Description {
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
        public string URI {
			get;
			private set;
        }
    }
}

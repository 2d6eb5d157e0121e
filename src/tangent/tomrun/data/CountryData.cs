/*
 * Holds one country row read from CSV: a numeric ID, a name, and the code used for lookups.
 */
namespace tangent.tomrun.data {
	public class CountryData : CSV2ClassBase {
		public int ID {
			get;
			private set;
		}
		
		public string Name {
			get;
			private set;
		}
		
		public string Code {
			get;
			private set;
		}
	}
}

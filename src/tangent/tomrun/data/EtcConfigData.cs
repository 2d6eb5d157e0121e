/*
 * Holds one key–value configuration row; the value stays as text until EtcConfigManager parses it.
 */
namespace tangent.tomrun.data {
	public class EtcConfigData : CSV2ClassBase {
		public string Key {
			get;
			private set;
		}
		
		public string Value {
			get;
			private set;
		}
	}
}

/*
 * Three enums give each data sheet an integer key, grouped into game data, in-game data and
 * display strings.
 */
namespace tangent.tomrun.data {
	public class DataGID {
		public enum GameDataGID {
			CHARACTER = 0,
			COSTUME = 1786411910,
			VEHICLE = 1107150586,
			ITEM = 2002607933,
			INSTANT_ITEM_DURATION = 1425593076,
			DAILY_MISSION = 502841161,
			DAILY_MISSION_REWARD = 1873096908,
			MISSIONSET = 1891393097,
			MISSION = 282804844,
			ACHIEVEMENT = 1930809870,
			WEEKLY_EVENT = 1662693836,
			PRODUCT = 2058892670,
			MYSTERY_BOX = 1070308443,
			SUPER_MYSTERY_BOX = 962682540,
			ETC_CONFIG = 1683585220,
			EARN_COIN = 596576910,
			TOY = 1525214013,
			MAX = 0x7FFFFFFF,		
		}
		
		public enum InGameDataGID {
			PLATFORM_DATA = 0,
			PATTERNITEM_DATA = 637830684,
			CONFING = 1072829231,
			MAX = 0x7FFFFFFF,		
		}

		/// <summary>
		/// DisplayStringManager.Setup casts these values to int to build "StringData/&lt;value&gt;"
		/// resource paths, so changing a value changes which text asset loads.
		/// </summary>
		public enum StringDataGID {
			CHARACTER_NAME = 0,
			COSTUME_NAME = 590907350,
			VEHICLE_NAME = 1986664788,
			EARLY_UI = 1908812550,
			UI = 1787357625,
			TIP = 1210375186,
			MISSION = 1876436624,
			ACHIEVEMENT = 821677808,
			PRODUCT = 1841404433,
			ITEM = 2030112969,
			COUNTRY = 110851459,
			MAX = 0x7FFFFFFF,		
		}
		
	}

}

namespace tangent.tomrun.item
{
	/// <summary>
	/// Item ids. The tables name items by these names or by number. A name that another part of
	/// the code uses for the same item is kept as an alias of it.
	/// </summary>
	public enum ITEM_PREDEFINED_ID
	{
		NULL = 0,

		CASH = 1,
		COIN = 2,
		PEANUT = 3,

		// Ride ticket; the ride running on the track is kept under the same id.
		T_USE_RIDE = 4,
		RIDE = T_USE_RIDE,
		RideAndDie = T_USE_RIDE,
		T_VEHICLE_ROPEBIKE = T_USE_RIDE,

		// Boosters used at the start of a run.
		T_2X_OBTAIN_START = 5,
		T_RIDE_TIME_BOOSTER = 6,
		T_RIDE_COOLTIME_REDUCER = 7,
		T_MEGA_HEAD_START = 8,

		T_RANDOM_BOX = 9,
		T_SUPER_RANDOM_BOX = 10,
		T_DOGTOY_BONE = 11,
		JUMP = 12,
		S_MULTIPLY_SCORE = 13,
		COIN_2X_OBTAIN = 14,

		// Instant (timed) running items, from Item.GetInstantItemStartIndex() for Item.GetInstantItemCount() ids.
		CONCENTRATION = 15,		// jetpack
		WATER = 16,				// shoes
		MAGNET = 17,
		DOUBLE_COIN = 18,		// double score
		SCORE_MULTIPLIER = DOUBLE_COIN,
		II_2X_OBTAIN = DOUBLE_COIN,

		MYSTERY_BOX = 20,
		COIN_BY_VACCUM_CLEANER = 21,
		SHILED = 22,
		T_LOGIN_FACEBOOK = 23,
		HEAL = 24,
		WEEKLY_ITEM = 25,
		WEEKLY_EVENT_ITEM = WEEKLY_ITEM,
		RANDOM_ITEM_BOX = 27,
		Score = 28,
		Megaphone = 29,
		Firecracker = 30,
		Feather = 31,

		// The upgrade item of each instant item has its id at the same offset from 32 (no names).

		// Skipping sub-mission n is item SKIP_ONE_STAGE + n (n = 0..2).
		SKIP_ONE_STAGE = 40,

		Coin = COIN,
		Magnet = MAGNET,
		RandomBox = MYSTERY_BOX,
	}
}

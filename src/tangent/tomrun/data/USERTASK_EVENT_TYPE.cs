namespace tangent.tomrun.data
{
	/// <summary>
	/// Events that advance missions and achievements. Values run from NONE = 0 to MAX without gaps, since managers
	/// index lists by them; the achievement table names them.
	/// </summary>
	public enum USERTASK_EVENT_TYPE
	{
		NONE = 0,
		OBTAIN,
		OBTAIN_AT_RUNNING,
		CONSUME,
		BUY,
		OBTAIN_COIN_EXACTLY,
		OBTAIN_COIN_BY_VACCUM_CLEANER,
		OBTAIN_FRIEND_COIN,
		OBTAIN_COSTUME,
		OBTAIN_CHARACTER,
		COMPLETE_RUN,
		BREAK_MY_TOP_SCORE,
		JUMP,
		JUMP_OVER,
		ROLL,
		ROLL_UNDER,
		BUMP,
		BUMP_INTO,
		USE_ITEM_CONSECUTIVE_MILLISECOND,
		COMPLETE_USING_ITEM_FULL_DURATION,
		OPEN_RANDOMBOX,
		COMPLETE_DAILY_MISSION,
		COMPLETE_SUB_MISSION,
		BEAT_FRIEND,
		FACEBOOK_POKE,
		AWARD_HUNTER,
		ACHIEVEMENT_BUY_STORE_ITEM,
		ACHIEVEMENT_BUY_INAPP_ITEM,
		MAX,
	}
}

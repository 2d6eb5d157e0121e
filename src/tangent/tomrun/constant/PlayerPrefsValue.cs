/*
 * Default values for the keys in PlayerPrefsKey, plus the int encoding of flags: TRUE is 1 and
 * FALSE is 0. Counts, currencies and upgrade levels start at 0. The exceptions are -1 for the
 * country ID and the weekly event week number, and 1 for both the score multiplier and the daily
 * mission day count.
 */
namespace tangent.tomrun.constant
{
    public class PlayerPrefsValue
    {        
        public const string SECURE_PLAYERPREFS_KEY = "REPLACE_WITH_KEY_XXX";

        #region Secure PlayerPrefs Values
        public const int TRUE = 1;
        public const int FALSE = 0;
        public const int DEFAULT_CHARACTER_ID = 0;
        public const int DEFAULT_COSTUME_ID = 0;
        public const int DEFAULT_VEHICLE_ID = 0;
        public const string DEFAULT_NOTPREDEFINEDITEMLIST = "";
        public const int EMPTY_COUNTRY_ID = -1;
        public const string DEFAULT_LANGUAGE = "English";
        /// <summary>
        /// With a default of 1, multiplying a score by this value leaves the score unchanged.
        /// </summary>
        public const int DEFAULT_SCORE_MULTIPLIER = 1;
        public const int DEFAULT_MY_TOP_SCORE = 0;
        public const int DEFAULT_COIN = 0;
        public const int DEFAULT_KEY = 0;
        public const int DEFAULT_RIDE = 0;
        public const int DEFAULT_RANDOMBOX = 0;

        public const int DEFAULT_MEGAHEAD_START = 0;
        public const int DEFAULT_OBTAIN_2X_START = 0;

        public const int DEFAULT_RIDE_TIME_BOOSTER = 0;
        public const int DEFAULT_RIDE_COOLTIME_REDUCER = 0;

        public const int DEFAULT_SKIP_MISSION1 = 0;
        public const int DEFAULT_SKIP_MISSION2 = 0;
        public const int DEFAULT_SKIP_MISSION3 = 0;

        public const int DEFAULT_UPGRADE_BOOSTER = 0;
        public const int DEFAULT_UPGRADE_SHOES = 0;
        public const int DEFAULT_UPGRADE_VACUUM_CLEANER = 0;
        public const int DEFAULT_UPGRADE_OBTAIN_2X = 0;

        public const int DEFAULT_COIN_2X_OBTAIN = 0;
        /// <summary>
        /// Day counting starts at 1 rather than 0.
        /// </summary>
        public const int DEFAULT_DAILY_MISSION_DAY_COUNT = 1;
        public const int DEFAULT_WEEKLY_EVENT_CURRENT_WEEK_NUMBER = -1;
        public const int DEFAULT_WEEKLY_EVENT_OBTAIN_ITEM_COUNT = 0;
        public const int DEFAULT_WEEKLY_EVENT_RAISE_COUNT = 0;


        public const long DEFAULT_DEVICE_ID = 0L;
        public const string DEFAULT_DEVICE_KEY = "00000000000000000000000000000000";

        public const long DEFAULT_WEEKLY_RANKING_SCORE = 0L;
        /// <summary>
        /// The owner name stored under LOCAL_HIGH_SCORE_OWNER until a high score gets a real owner.
        /// </summary>
        public const string DEFAULT_LOCAL_HIGH_SCORE_OWNER = "Local";

#endregion
    }
}

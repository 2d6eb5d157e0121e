/*
 * String keys under which player settings, currency and item counts, upgrades, mission and event
 * progress, device identity and ranking data are saved in PlayerPrefs. Storage looks each value up
 * by its exact text, so changing a string here leaves data already saved under the old text
 * unreachable.
 */
namespace tangent.tomrun.constant
{
    public class PlayerPrefsKey
    {

#region Secure PlayerPrefs Keys
        /// <summary>
        /// The keys inside this region are the ones its label groups as secure; the last three keys
        /// below sit outside it.
        /// </summary>
        public const string FIRST_RUN = "FirstRun";
        public const string USER_ID = "UserID";
        public const string FACEBOOK_LOGIN_HISTORY = "FacebookLoginHistory";
		
        public const string BGM_SOUND_ON = "BGMSoundOn";
        public const string EFFECT_SOUND_ON = "EffectSoundOn";
		
        public const string VOICE_REPEAT_ON = "VoiceRepeatOn";
        public const string NOTIFICATION_ON = "NotificationOn";

        public const string CHARACTER_ID = "CharacterID";
        public const string COSTUME_ID = "CostumeID";
        public const string VEHICLE_ID = "VehicleID";

        /// <summary>
        /// The current and next country IDs, whose empty default is EMPTY_COUNTRY_ID (-1) in
        /// PlayerPrefsValue.
        /// </summary>
        public const string COUNTRY_ID_CURRENT = "CountryID_Current";
        public const string COUNTRY_ID_NEXT = "CountryID_Next";
        
        public const string SCORE_MULTIPLIER = "ScoreMultiplier";
        public const string MY_TOP_SCORE = "MyTopScore";

        public const string COIN = "Coin";
        public const string KEY = "Key";
        public const string RIDE = "Ride";
        public const string RANDOMBOX = "RandomBox";

        public const string MEGAHEAD_START = "MegaHeadStart";
        public const string OBTAIN2X_START = "Obtain2XStart";
        
        public const string RIDE_TIME_BOOSTER = "RideTimeBooster";
        public const string RIDE_COOLTIME_REDUCER = "RideCooltimeReducer";

        /// <summary>
        /// One skip counter per mission slot, each defaulting to 0 in PlayerPrefsValue.
        /// </summary>
        public const string SKIP_MISSION1 = "SkipMission1";
        public const string SKIP_MISSION2 = "SkipMission2";
        public const string SKIP_MISSION3 = "SkipMission3";

        /// <summary>
        /// Upgrade levels, each defaulting to 0 in PlayerPrefsValue.
        /// </summary>
        public const string UPGRADE_BOOSTER = "UpgradeBooster";
        public const string UPGRADE_SHOES = "UpgradeShoes";
        public const string UPGRADE_VACUUM_CLEANER = "UpgradeVacuumCleaner";
        public const string UPGRADE_OBTAIN_2X = "UpgradeObtain2X";
        
        public const string ITEM_LIST = "ItemList";
        public const string COIN_2X_OBTAIN = "Coin2XObtain";

        public const string CHARACTER_LIST = "CharacterList";
        public const string VEHICLE_LIST = "VehicleList";

        public const string EVENT_PRODUCT = "EventProduct";
        public const string EVENT_PRODUCT_REGISTER_DATETIME = "EventProductRegisterDatetime";
        public const string EQUIP_BONE_ID = "EquipBoneID";

        public const string SELECT_LANGUAGE = "SelectLanguage";
        
        /// <summary>
        /// Daily mission state. DAILY_MISSION_DAY_COUNT defaults to 1 in PlayerPrefsValue, and
        /// GameConstant sets the maximum day count at 5.
        /// </summary>
        public const string CURRENT_DAILY_MISSION_EXPIRE_DATETIME = "CurrentDailyMissionExpireDateTime";
        public const string DAILY_MISSION_DAY_COUNT = "DailyMissionDayCount";  
        public const string CURRENT_DAILY_MISSION_SUCCESS = "CurrentDailyMissionSuccess";
        public const string DAILY_MISSION_ID = "DailyMissionID";

        public const string OBTAIN_LETTER_COUNT = "ObtainLetterCount";

        /// <summary>
        /// Weekly event state. The week number defaults to -1 in PlayerPrefsValue, and GameConstant
        /// sets the default target item count at 10.
        /// </summary>
        public const string WEEKLY_EVENT_START_TIME = "WeeklyEventStartTime";
        public const string WEEKLY_EVENT_CURRENT_WEEK_NUMBER = "WeeklyEventCurrentWeekNumber";
        public const string WEEKLY_EVENT_OBTAIN_ITEM_COUNT = "WeeklyEventObtainItemCount";
        public const string WEEKLY_EVENT_RAISE_COUNT = "WeeklyEventRaiseCount";

        public const string MISSION_PROGRESS = "MissionProgress";

        public const string ACHIEVEMENT_PROGRESS = "AchievementProgress";

        public const string DEVICE_ID = "DeviceID";
        public const string DEVICE_KEY = "DeviceKey";

        /// <summary>
        /// The fail-register key uses an underscore, unlike most keys here, and it must keep that
        /// exact spelling to find saved values.
        /// </summary>
        public const string WEEKLY_RANKING_SCORE = "WeeklyRankingScore";
        public const string WEEKLY_RANKING_SCORE_FAIL_REGISTER = "WeeklyRankingScore_FailRegister";
        public const string NEED_REGISTER_HIGH_SCORE = "NeedRegisterHighScore";
        public const string LOCAL_HIGH_SCORE = "LocalHighScore";
        public const string LOCAL_HIGH_SCORE_OWNER = "LocalHighScoreOwner";
        public const string HIGH_SCORE_KEY = "HighScoreKey";

        public const string LAST_AD_REWARD_TIME = "LastAdRewardTime";
        public const string EARNCOIN_ALREADY_GET_ID_LIST = "EarnCoinAlreadyGetIDList";

        /// <summary>
        /// The constant name and the stored text differ: what is saved is "GDPRAgreed", and the
        /// same kind of mismatch holds for TOUAgreed.
        /// </summary>
        public const string GDPG_AGREED = "GDPRAgreed";
        public const string TOUAgreed = "TermsOfUseAgreed";

    	public const string IAP_PURCHASE = "Iap_Purchase";
        #endregion

        /// <summary>
        /// These three keys fall outside the region above.
        /// </summary>
        public const string REVIEW_PLAY_COUNT = "Review_GamePlayCount";
        public const string REVIEW_OPEN = "Review_Open";
    	public const string INAPP_PURCHASE_STATE = "InApp_Purchase_State";
    }
}

/*
 * Runs the daily word mission. Each day one mission row is picked at random, and its Text is
 * collected one letter at a time until the whole word is obtained. The mission ID, success flag,
 * letter count, day streak and expiry time persist through PlayerPrefs wrappers, which Init
 * creates after SetData loads the table, so no property may be read before SetData. Public entry
 * points call CheckExpire first; once the expiry has passed, it moves the streak on or resets it
 * to 1, picks a different mission and resets progress. Static events report each letter, each
 * completed mission, a finished streak and each mission change.
 */
using tangent.tomrun.constant;

namespace tangent.tomrun.data {
	public class DailyMissionDataManager : DataLoader {
		public delegate void ON_OBTAIN_ONE_LETTER();
		public delegate void ON_CHANGE_DAILY_MISSION();
		public delegate void ON_COMPLETE_DAILY_MISSION( DailyMissionRewardData objRewardData );
		public delegate void ON_COMPLETE_WHOLE_DAILY_MISSION();
		public static event ON_OBTAIN_ONE_LETTER OnObtainOneLetter;
		public static event ON_COMPLETE_DAILY_MISSION OnCompleteDailyMission;
		public static event ON_COMPLETE_WHOLE_DAILY_MISSION OnCompleteWholeDailyMission;
		public static event ON_CHANGE_DAILY_MISSION OnChangeDailyMission;

		#region singleton.
		private DailyMissionDataManager() {
		}
		public static DailyMissionDataManager Instance {
			get { 
				if( s_objSingleton == null ) {
					s_objSingleton = new DailyMissionDataManager();
				}
				
				return s_objSingleton;
			}
		}
		private static DailyMissionDataManager s_objSingleton = null;
		#endregion singleton.

		//////////////////
		// interfaces. //
		/////////////////////////////////////////////////////////////////////////////////////
		private System.Collections.Generic.List<DailyMissionData> m_aDailyMissionData = null;
		private System.Collections.Generic.List<DailyMissionRewardData> m_aDailyReward = null;

		/// <summary>
		/// These PlayerPrefs-backed values stay null until Init runs.
		/// </summary>
		private PlayerPrefsDateTime m_ppdtCurrentMissionExpireDateTime = null;
		private PlayerPrefsInteger m_ppnDayCount = null;
		private PlayerPrefsInteger m_ppnCurrentMissionSuccess = null;
		private PlayerPrefsInteger m_ppnCurrentDailyMissionID = null;
		/// <summary>
		/// Cached Text of the current mission row. SetDailyMissionWord refreshes it whenever the
		/// mission ID changes; it is not persisted itself.
		/// </summary>
		private string m_strDailyMissionWord = null;
		private PlayerPrefsInteger m_ppnObtainLetterCount = null;
		public System.DateTime CurrentMissionExpireDateTime {
			get {
				return m_ppdtCurrentMissionExpireDateTime.Value;
			}
		}
		
		/// <summary>
		/// The stored streak is capped at MAX_DAILY_MISSION_DAY_COUNT, which keeps
		/// CurrentRewardData's index at most MAX - 1.
		/// </summary>
		public int DayCount {
			get {
				int nDay = m_ppnDayCount.Value;
				if( nDay > GameConstant.MAX_DAILY_MISSION_DAY_COUNT ) {
					nDay = GameConstant.MAX_DAILY_MISSION_DAY_COUNT;
				}
				
				return nDay;
			}
		}

		public bool CurrentMissionSuccess {
			get {
				return ( m_ppnCurrentMissionSuccess.Value == PlayerPrefsValue.TRUE );
			}
		}
		
		public int CurrentMissionID {
			get {
				return m_ppnCurrentDailyMissionID.Value;
			}
		}
		public string CurrentMissionWord {
			get {
				return m_strDailyMissionWord;
			}
		}

		public int ObtainLetterCount {
			get {
				return m_ppnObtainLetterCount.Value;
			}
		}

		/// <summary>
		/// The next expiry and a random mission ID are computed on every call and passed as
		/// defaults to Create. SetDailyMissionWord has to come after the mission ID wrapper exists,
		/// because it reads CurrentMissionID.
		/// </summary>
		private void Init() {
			System.DateTime dtNextExpire = NextExpireDateTime();
			m_ppdtCurrentMissionExpireDateTime = PlayerPrefsDateTime.Create( "CurrentDailyMissionExpireDateTime", dtNextExpire );
			m_ppnDayCount = PlayerPrefsInteger.Create( "DailyMissionDayCount", PlayerPrefsValue.DEFAULT_DAILY_MISSION_DAY_COUNT );
			m_ppnCurrentMissionSuccess = PlayerPrefsInteger.Create( "CurrentDailyMissionSuccess", PlayerPrefsValue.FALSE );
			// Picking needs m_aDailyMissionData, which SetData assigns just before calling Init.
			int nRadnomID = PickOne_DailyMissionID();
			m_ppnCurrentDailyMissionID = PlayerPrefsInteger.Create( "DailyMissionID", nRadnomID );
			SetDailyMissionWord();
			m_ppnObtainLetterCount = PlayerPrefsInteger.Create( "ObtainLetterCount", 0 );
		}

		/// <summary>
		/// Empties the mission list but leaves the persisted values and the cached word as they
		/// are.
		/// </summary>
		public void DataClear() {
			if( m_aDailyMissionData != null ) {
				m_aDailyMissionData.Clear();
			}
		}
		
		public void SetData( string strCSV ) {
			CSV2Class< DailyMissionData > objDailyMissionData = new CSV2Class< DailyMissionData >();
			objDailyMissionData.Load( strCSV );
			m_aDailyMissionData = objDailyMissionData.All;
			
			Init();
		}

		public void SetRewardData( System.Collections.Generic.List<DailyMissionRewardData> aDailyReward )
		{
			m_aDailyReward = aDailyReward; 
		}

		public System.Collections.Generic.List<DailyMissionRewardData> DailyRewardArray {
			get {
				return m_aDailyReward;
			}
		}

		
		public DailyMissionRewardData CurrentRewardData {
			get {
				// Reward rows are indexed by day: DayCount 1 reads element 0 and DayCount 3 reads
				// element 2. SetRewardData must have supplied at least DayCount rows.
				return m_aDailyReward[ DayCount - 1 ];
			}
		}

		
		/// <summary>
		/// Acts only once the stored expiry has passed. The streak continues only if the last
		/// mission succeeded and less than a day has passed since expiry. For example, with expiry
		/// at 04:00, now = 20:00 gives 16 h, so DayCount + 1; the next day at 05:00 gives 25 h, so
		/// the streak resets to 1. At the cap, DayCount + 1 exceeds MAX, which raises the
		/// whole-streak event; that value is then stored while DayCount keeps reporting the cap.
		/// </summary>
		private void CheckExpire() {
			System.DateTime dtNow = System.DateTime.UtcNow;
			if( dtNow > CurrentMissionExpireDateTime ) {
				// 다음 DayCount 체크.
				int nDayCount = 1;
				if( CurrentMissionSuccess ) {
					if( ( dtNow - CurrentMissionExpireDateTime ).TotalDays < 1 ) {
						nDayCount = DayCount + 1;
					}
				}
				if( nDayCount > GameConstant.MAX_DAILY_MISSION_DAY_COUNT ) {
					CompleteWholeDailyMission();
				}
				m_ppnDayCount.SetValue( nDayCount );
				ChangeDailyMission();
			}
		}
		
		
		public System.TimeSpan TimeSpanToExpire() {
			// Rolls over an expired mission first, so the span measures time to the current expiry
			// rather than to one already past.
			CheckExpire();
			
			System.TimeSpan tmSpan = CurrentMissionExpireDateTime - System.DateTime.UtcNow;
			return tmSpan;
		}

		
		/// <summary>
		/// Finds the row whose ID equals CurrentMissionID. If none matches, it logs an error,
		/// pauses the editor with Debug.Break, and leaves the previous word in place.
		/// </summary>
		private void SetDailyMissionWord() {
			foreach( DailyMissionData objEach in m_aDailyMissionData ) {
				if( CurrentMissionID == objEach.ID ) {
					m_strDailyMissionWord = objEach.Text;
					return;
				}
			}
			UnityEngine.Debug.LogError( "not found daily mission data : " + CurrentMissionID );
			UnityEngine.Debug.Break();
		}
			
		private void ChangeDailyMission() {
			int nDailyMissionID;
			// Keeps drawing until the ID differs from the current one. The table therefore needs
			// at least two distinct IDs, or no draw can ever differ and the loop never exits.
			while( true ) {
				nDailyMissionID = PickOne_DailyMissionID();
				if( nDailyMissionID != CurrentMissionID ) {
					break;
				}
			}
			
			// daily mission id 설정.
			m_ppnCurrentDailyMissionID.SetValue( nDailyMissionID );
			
			// word 설정.
			SetDailyMissionWord();
			
			// obtain letter count reset.
			m_ppnObtainLetterCount.SetValue( 0 );

			// daily mission success reset.
			m_ppnCurrentMissionSuccess.SetValue( PlayerPrefsValue.FALSE );
			
			// daily mission expire 설정.
			m_ppdtCurrentMissionExpireDateTime.SetValue( NextExpireDateTime() );

			// callback.
			if( OnChangeDailyMission != null ) {
				OnChangeDailyMission();
			}
		}
		
		
		/// <summary>
		/// Takes today's UTC date plus the base time of day, pushed to tomorrow if that moment has
		/// passed. At 02:00 UTC it returns today at 04:00; at 05:00 UTC it returns tomorrow at
		/// 04:00.
		/// </summary>
		private System.DateTime NextExpireDateTime() {
			// daily base time ( client side only )
			// 4 AM.
			System.DateTime dtBase = System.DateTime.UtcNow.Date;
			dtBase = dtBase.Add( DateTimeManager.TimeOfDay_Base );
			
			if( dtBase < System.DateTime.UtcNow ) {
				dtBase = dtBase.AddDays( 1.0 );
			}
			
			return dtBase;
		}

		private int PickOne_DailyMissionID() {
			// With int arguments, Range excludes the maximum, so the index runs from 0 to Count -
			// 1. An empty table gives index 0, and the list access then throws.
			int nRandomIndex = UnityEngine.Random.Range( 0, m_aDailyMissionData.Count );
			return m_aDailyMissionData[ nRandomIndex ].ID;
		}
				
		public string NextDailyMissionLetter() {
			CheckExpire();

			// Returns the letter at position ObtainLetterCount: for the word "RUN" with one letter
			// obtained, that is "U". Once the mission has succeeded, it returns an empty string.
			string strNext = ( !CurrentMissionSuccess ) ? CurrentMissionWord.Substring( ObtainLetterCount, 1 ) : string.Empty;
			return strNext;
		}
		public void ObtainOneLetter() {
			CheckExpire();
			
			if( !CurrentMissionSuccess ) {
				m_ppnObtainLetterCount.SetValue( ObtainLetterCount + 1 );
				if( OnObtainOneLetter != null ) {
					OnObtainOneLetter();
				}
				// Completion is checked by exact equality after the increment, so a three-letter
				// word completes on the third call. After that, the success flag blocks further
				// increments until the mission changes.
				if( ObtainLetterCount == CurrentMissionWord.Length ) {
					CompleteDailyMission();
				}
			}
		}
		
		private void CompleteDailyMission() {
			m_ppnCurrentMissionSuccess.SetValue( PlayerPrefsValue.TRUE );
			if( OnCompleteDailyMission != null ) {
				// The reward item is added only while at least one OnCompleteDailyMission handler
				// is attached. RewardItemID must parse as an ITEM_PREDEFINED_ID value, or
				// Enum.Parse throws.
				DailyMissionRewardData objRewardData = CurrentRewardData;
				tangent.tomrun.item.Inventory.Instance.AddItem( (tangent.tomrun.item.ITEM_PREDEFINED_ID)System.Enum.Parse(typeof(tangent.tomrun.item.ITEM_PREDEFINED_ID), objRewardData.RewardItemID), objRewardData.RewardItemCount );
				OnCompleteDailyMission( objRewardData );
			}
			// This notification runs whether or not any handlers are attached.
			UserTaskManager.Instance.OnCompleteDailyMission();
		}
		
		private void CompleteWholeDailyMission() {
			if( OnCompleteWholeDailyMission != null ) {
				OnCompleteWholeDailyMission();
			}
		}
	}
}

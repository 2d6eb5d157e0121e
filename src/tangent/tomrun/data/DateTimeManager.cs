/*
 * Supplies the daily reset time of day and the start of the current week, both anchored to a fixed
 * hour on Monday.
 */
namespace tangent.tomrun.data {
	public class DateTimeManager {
		/// <summary>
		/// Evaluates to 4.0 hours.
		/// </summary>
		private const double TIMEOFDAY_BASE_HOUR = ( ( 4 * 60 ) / 60.0 );
		private const System.DayOfWeek DAYOFWEEK_BASE_DAY = System.DayOfWeek.Monday;

		public static System.TimeSpan TimeOfDay_Base {
			get {
				// Adding the hours to a midnight date and taking TimeOfDay yields 04:00:00.
				System.DateTime dt = System.DateTime.UtcNow.Date.AddHours( TIMEOFDAY_BASE_HOUR );
				return dt.TimeOfDay;
			}
		}

		public static System.DateTime ThisWeek_Base {
			get {
				System.DayOfWeek dow = System.DateTime.Now.DayOfWeek;
				// Counts the days since the most recent Monday: Thursday (4) gives (4 + 7 - 1) % 7
				// = 3. On a Monday before the reset hour, the week is taken to begin seven days
				// earlier.
				int nDay = ((int)dow + 7 - (int)DAYOFWEEK_BASE_DAY) % 7;
				if( dow == DAYOFWEEK_BASE_DAY ) {
					if( System.DateTime.Now.TimeOfDay < TimeOfDay_Base ) {
						nDay = 7;
					}
				}

				System.DateTime dt = System.DateTime.Now.Date.AddDays( -1 * nDay ).Add( TimeOfDay_Base );

				return dt;
			}
		}
	}
}

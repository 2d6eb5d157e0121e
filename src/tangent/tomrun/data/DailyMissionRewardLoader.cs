/*
 * Parses the daily reward CSV and passes the row list to DailyMissionDataManager, where
 * CurrentRewardData indexes it by streak day; clearing passes null.
 */
namespace tangent.tomrun.data {
	public class DailyMissionRewardLoader : DataLoader {
		private int MAX_COUNT_SUBMISSION_DAILY;
		
		public void DataClear() {
			DailyMissionDataManager.Instance.SetRewardData( null );
		}
		
		public void SetData( string strCSV ) {
			MAX_COUNT_SUBMISSION_DAILY = 5;
			// Logs the whole raw CSV text on every load.
			UnityEngine.Debug.Log( "Daily Challenge Reward Data Loaded : " + strCSV );
			CSV2Class< DailyMissionRewardData > objDailyChallengeReward = new CSV2Class< DailyMissionRewardData >();
			objDailyChallengeReward.Load( strCSV );
			System.Collections.Generic.List<DailyMissionRewardData> aDailyReward = objDailyChallengeReward.All;
			DailyMissionDataManager.Instance.SetRewardData( aDailyReward );
		}
	}
}

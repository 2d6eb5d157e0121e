/*
 * Parses achievement CSV text into AchievementData rows and hands them to AchievementDataManager;
 * DataClear passes null, so the manager does not build until rows are set again.
 */
using UnityEngine;

namespace tangent.tomrun.data
{
    public class AchievementDataLoader : DataLoader
    {
        /// <summary>
        /// CSV 파일로 부터 Data 구축
        /// </summary>
        public void SetData(string strCSV)
        {
            CSV2Class<AchievementData> objAchievementData = new CSV2Class<AchievementData>();
            objAchievementData.Load(strCSV);
            AchievementDataManager.Instance.SetAchievementData(objAchievementData.All);
        }

        /// <summary>
        /// 데이터 초기화
        /// </summary>
        public void DataClear()
        {
            AchievementDataManager.Instance.SetAchievementData(null);
        }
    }
}

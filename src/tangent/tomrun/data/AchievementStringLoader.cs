/*
 * Parses the achievement display-string CSV into DisplayStringCSV rows for AchievementDataManager;
 * DataClear sets that list to null, so no build runs until strings are set again.
 */
using UnityEngine;

namespace tangent.tomrun.data
{
    public class AchievementStringLoader : DataLoader
    {
        /// <summary>
        /// CSV 파일로 부터 Data 구축
        /// </summary>
        public void SetData(string strCSV)
        {
            CSV2Class<DisplayStringCSV> objAchievementStringData = new CSV2Class<DisplayStringCSV>();
            objAchievementStringData.Load(strCSV);
            AchievementDataManager.Instance.SetAchievemenStringData(objAchievementStringData.All);
        }

        /// <summary>
        /// 데이터 초기화
        /// </summary>
        public void DataClear()
        {
            AchievementDataManager.Instance.SetAchievemenStringData(null);
        }
    }
}

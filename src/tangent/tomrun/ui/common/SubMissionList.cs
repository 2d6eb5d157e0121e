/*
 * Pushes the current mission set into its child SubMissionItem rows and sets the score multiplier
 * and heading texts. It runs on each enable and whenever a row asks for a reload after a skip.
 */
using UnityEngine;
using tangent.tomrun.data;
using UnityEngine.UI;
using tangent.gamelib.localization;

namespace tangent.tomrun.ui.common
{
    public class SubMissionList : MonoBehaviour
    {
        public Text i_txtScoreMultiplier;
        public Text i_txtMission;

        void OnEnable()
        {
            SetData();    
        }

        public void SetData()
        {
            MissionSet missionSet = MissionManager.Instance.CurrentMissionSet;
            Mission[] subMissions = missionSet.MissionList;

            // item count는 live item 개수
            for (int count = transform.childCount, i = 0; i < count; i++)
            {
                // Rows are matched to missions by index, one per child, so the mission array needs
                // at least as many entries as there are children, or indexing throws.
                Mission objMission = subMissions[i];

                SubMissionItem item = transform.GetChild(i).GetComponent<SubMissionItem>();
                item.SetData(objMission);
            }

            if(i_txtScoreMultiplier != null)
            {
                // One is subtracted, so a RewardResultCount of 3 shows "x2".
                i_txtScoreMultiplier.text = "x" + (missionSet.RewardResultCount - 1);
            }

            if(i_txtMission != null)
            {
                i_txtMission.text = LocalizationManager.Instance.GetPhrase("UI", "QUEST_MISSIONS").Text;
            }
        }
    }
}

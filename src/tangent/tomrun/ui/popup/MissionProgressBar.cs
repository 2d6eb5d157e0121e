/*
 * Fills a bar with the current mission set's completed fraction each time the object is enabled.
 * It also writes that fraction as a whole percentage.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.gamelib.localization;


namespace tangent.tomrun.ui.popup
{
    public class MissionProgressBar : MonoBehaviour
    {
        public Image i_imgProgressBar;
        public Text i_txtProgress;
        public Text i_txtMission;

        void OnEnable()
        {
            UpdateUI();
        }

        private void UpdateUI()
        {
            MissionSet missionSet = MissionManager.Instance.CurrentMissionSet;

            // Example: 2 of 3 complete gives 0.6667, so the fill is 0.6667 and the text gets 66,
            // since the int cast truncates.
            float progress = (float)missionSet.CompleteCount / (float)missionSet.Count;
            i_imgProgressBar.fillAmount = progress;
            i_txtMission.text = LocalizationManager.Instance.GetPhrase("UI", "QUEST_MISSIONS").Text;
            i_txtProgress.text = string.Format(LocalizationManager.Instance.GetPhrase("UI", "MISSION_COMPLETE_RATIO").Text, (int)(progress * 100f));
        }
    }
}

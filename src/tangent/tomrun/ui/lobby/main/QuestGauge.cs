/*
 * Fills a gauge image with the share of completed missions in the current mission set, refreshing
 * on start, on enable and whenever OnChange is called.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.item;
using tangent.tomrun.data;

namespace tangent.tomrun.ui.lobby.main {
	public class QuestGauge : MonoBehaviour
	{

		public Image i_imgGaugeBar;

		void Awake() {
		}

		void OnDestroy() {
		}

		// Use this for initialization
		void Start () {
			UpdateUI();
		}
	
		void OnEnable () {
			UpdateUI();
	
		}

		public void OnChange(Item objItem, long lCountDelta) {
			UpdateUI();
		}

		void UpdateUI() {
			MissionSet objMissionSet = MissionManager.Instance.CurrentMissionSet;
			Mission[] aMission = objMissionSet.MissionList;

			int nCompletedMission = 0;
			foreach (Mission objMission in aMission) {
				if (objMission.IsComplete) {
					nCompletedMission++;
				}
			}

			// Example: 2 of 3 missions complete gives a fill of about 0.667.
			i_imgGaugeBar.fillAmount = ((float)nCompletedMission) / ((float) aMission.Length);
		}
	}
}

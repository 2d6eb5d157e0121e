/*
 * Shows weekly event progress as obtained over target item count, for example "2/5". Awake
 * subscribes one handler to three static WeeklyEventManager events, OnDestroy unsubscribes it, and
 * each event redraws from the manager's instance.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.lobby.main {
	public class WeeklyHunt : MonoBehaviour {

		public Text i_txtCount;

		void Awake() {
			WeeklyEventManager.Event_OnChangeWeeklyEventWeekNumber += OnChangeWeeklyHuntItem;
			WeeklyEventManager.Event_OnObtainWeeklyEventItem += OnChangeWeeklyHuntItem;
			WeeklyEventManager.Event_OnRaiseWeeklyEvent += OnChangeWeeklyHuntItem;
		}

		void OnDestroy() {
			// Static events keep a reference to the handler, so unsubscribing here stops calls
			// into a destroyed component.
			WeeklyEventManager.Event_OnChangeWeeklyEventWeekNumber -= OnChangeWeeklyHuntItem;
			WeeklyEventManager.Event_OnObtainWeeklyEventItem -= OnChangeWeeklyHuntItem;
			WeeklyEventManager.Event_OnRaiseWeeklyEvent -= OnChangeWeeklyHuntItem;
		}

		// Use this for initialization
		void Start () {
			UpdateUI();
		}
	
		public void OnChangeWeeklyHuntItem() {
			UpdateUI();	
		}

		void UpdateUI() {
			int nObtainItemCount = WeeklyEventManager.Instance.ObtainItemCount;
			int nTargetItemCount = WeeklyEventManager.Instance.TargetItemCount;

			string strText = string.Format("{0}/{1}", nObtainItemCount, nTargetItemCount);
			i_txtCount.text = strText;
		}
	}
}

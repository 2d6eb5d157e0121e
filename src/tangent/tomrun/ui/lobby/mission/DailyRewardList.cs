/*
 * Refreshes each DailyRewardItem child from DailyMissionDataManager on enable and whenever the
 * manager raises OnChangeDailyMission. The handler is added in Awake and removed in OnDestroy, so
 * a destroyed list is not called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using Firebase.Analytics;

using tangent.gamelib.localization;
using tangent.gamelib.system;
using tangent.tomrun.data;
using tangent.tomrun.database;
using tangent.tomrun.message;
using tangent.tomrun.message.out_game;
using tangent.tomrun.server;

namespace tangent.tomrun.ui.lobby.mission
{
	public class DailyRewardList : MonoBehaviour
	{
		void Awake()
		{
			DailyMissionDataManager.OnChangeDailyMission += OnChangeDailyMission;
		}

		void OnDestroy()
		{
			DailyMissionDataManager.OnChangeDailyMission -= OnChangeDailyMission;
		}

		void OnEnable()
		{
			SetData();
		}

		public void OnChangeDailyMission()
		{
			SetData();
		}

		void SetData()
		{
			int nCount = transform.childCount;

			List<DailyMissionRewardData> rewardItemList = DailyMissionDataManager.Instance.DailyRewardArray;

			int nDayCount           = DailyMissionDataManager.Instance.DayCount;
            bool currentMissionSuccess = DailyMissionDataManager.Instance.CurrentMissionSuccess;

            // For example, with DayCount 3, days 1 to 3 get check marks when today's mission is
            // done, and only days 1 and 2 otherwise.
            int nLastCheckedDay = currentMissionSuccess ? nDayCount : nDayCount - 1;    // 0[false] ~ Count[true]

            // Child i shows day i + 1 with reward rewardItemList[i].
            for (int i = 0; i < nCount; ++i)
			{
                LayoutElement layoutElement = transform.GetChild(i).GetComponent<LayoutElement>();
                // Children excluded from layout are skipped but still use up an index, so day
                // numbers follow child position.
                if (layoutElement != null && layoutElement.ignoreLayout)
                    continue;

                DailyRewardItem dailyMissionRewardItem = transform.GetChild(i).GetComponent<DailyRewardItem>();
				dailyMissionRewardItem.SetData(i + 1, rewardItemList[i], nDayCount, (i + 1) <= nLastCheckedDay);
			}
		}
	}
}

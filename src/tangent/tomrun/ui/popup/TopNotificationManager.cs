/*
 * Shows banner notifications at the top of the screen, one at a time. Event handlers for daily
 * missions, missions, achievements and weekly events, plus the public Show methods, each ask a
 * banner component to wrap their arguments in a TopNotificationData, enqueue it and call PlayNext.
 * PlayNext starts the next entry only when nothing is playing. The play coroutine slides the
 * banner down, waits, slides it back up, waits again, then pulls the next entry. Only one entry
 * animates at a time, so a banner component shared by several queued entries is filled with their
 * data in turn.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.gamelib.widget;
using tangent.gamelib.debug;

using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
	public class TopNotificationManager : MonoBehaviour
	{
		public static TopNotificationManager Instance = null;

		public MessageBox i_objMessageBox;
		public DailyMissionWord i_objDailyMissionWord;
		public CompleteDailyMission i_objCompleteDailyMission;
		public CompleteSubMission i_objCompleteSubMission;
		public CompleteMissionSet i_objCompleteMissionSet;
		public CompleteSubAchievement i_objCompleteSubAchievement;
		public CompleteWeeklyEvent i_objCompleteWeeklyEvent;
		public ReceiveReward i_objReceiveReward;
		public WeeklyRankingReward i_objWeeklyRankingReward;

		/// <summary>
		/// Pending entries in arrival order; each keeps the values it was created with until its
		/// turn comes.
		/// </summary>
		private Queue<TopNotificationData> m_queueTopNotification;
		private TopNotification m_objCurrentTopNotification;
		/// <summary>
		/// True from the start of Play_TopNotification until its last wait ends; it keeps two
		/// banners from animating at once.
		/// </summary>
		private bool m_bPlaying;

		private void Awake()
		{
			Instance = this;

			m_queueTopNotification = new Queue<TopNotificationData>();

			// The daily-mission events are static, while the others are reached through manager
			// singletons, so those managers must already exist when this Awake runs.
			DailyMissionDataManager.OnObtainOneLetter += OnObtainOneLetter;
			DailyMissionDataManager.OnCompleteDailyMission += OnCompleteDailyMission;
			MissionManager.Instance.OnMissionComplete += OnCompleteSubMission;
			MissionManager.Instance.OnMissionSetComplete += OnCompleteMissionSet;
			AchievementManager.Instance.OnSubAchievementComplete += OnCompleteSubAchievement;
			WeeklyEventManager.Instance.OnWeeklyEventComplete += OnCompleteWeeklyEvent;
		}

		private void OnDestroy()
		{
			// Removes the same six handlers so the managers no longer call into a destroyed
			// object.
			DailyMissionDataManager.OnObtainOneLetter -= OnObtainOneLetter;
			DailyMissionDataManager.OnCompleteDailyMission -= OnCompleteDailyMission;
			MissionManager.Instance.OnMissionComplete -= OnCompleteSubMission;
			MissionManager.Instance.OnMissionSetComplete -= OnCompleteMissionSet;
			AchievementManager.Instance.OnSubAchievementComplete -= OnCompleteSubAchievement;
			WeeklyEventManager.Instance.OnWeeklyEventComplete -= OnCompleteWeeklyEvent;
		}

		public void ShowMessageBox(string strMessage)
		{
			m_queueTopNotification.Enqueue(i_objMessageBox.CreateTopNotificationData(strMessage));
			PlayNext();
		}

		private void OnResult_FacebookLogin(bool bSuccess)
		{
			string strResultMessage = string.Empty;
			ShowMessageBox(strResultMessage);
		}

		private void OnComplete_FacebookLogout()
		{
			string strResultMessage = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_MESSAGE_SUCCESS_LOGOUT_FACEBOOK").Text;
			ShowMessageBox(strResultMessage);
		}

		#region 미션 완료
		public void OnObtainOneLetter()
		{
			m_queueTopNotification.Enqueue(i_objDailyMissionWord.CreateTopNotificationData());
			PlayNext();
		}

		public void OnCompleteDailyMission(DailyMissionRewardData objRewardData)
		{
			m_queueTopNotification.Enqueue(i_objCompleteDailyMission.CreateTopNotificationData(objRewardData));
			PlayNext();
		}

		public void OnCompleteSubMission(MissionSet objMissionSet, Mission objSubMission)
		{
			m_queueTopNotification.Enqueue(i_objCompleteSubMission.CreateTopNotificationData(objSubMission.DisplayString));
			PlayNext();
		}

		public void OnCompleteMissionSet(MissionSet objMissionSet)
		{
			m_queueTopNotification.Enqueue(i_objCompleteMissionSet.CreateTopNotificationData(objMissionSet.RewardResultCount, objMissionSet.RewardKeyCount));
			PlayNext();
		}

		public void OnCompleteSubAchievement(Achievement objAchievement, int nSubIndex)
		{
			m_queueTopNotification.Enqueue(i_objCompleteSubAchievement.CreateTopNotificationData(objAchievement, nSubIndex));
			PlayNext();
		}

		public void OnCompleteWeeklyEvent()
		{
			m_queueTopNotification.Enqueue(i_objCompleteWeeklyEvent.CreateTopNotificationData());
			PlayNext();
		}
		#endregion

		#region 보상 획득
		public void ShowReceivedReward(ITEM_PREDEFINED_ID eItemID, int nCount)
		{
			m_queueTopNotification.Enqueue(i_objReceiveReward.CreateTopNotificationData(eItemID, nCount));
			PlayNext();
		}
		#endregion

		#region 주간 랭킹
		public void ShowWeeklyRankingReward(int nRank, int nRewardItemID, int nRewardItemCount)
		{
			m_queueTopNotification.Enqueue(i_objWeeklyRankingReward.CreateTopNotificationData(nRank, nRewardItemID, nRewardItemCount));
			PlayNext();
		}
		#endregion

		private void PlayNext()
		{
			// While a banner is playing, the new entry waits in the queue, and
			// Play_TopNotification picks it up when the current one finishes.
			if (m_bPlaying == false)
			{
				TopNotificationData objData = m_queueTopNotification.Dequeue();
				// SetData writes the stored values into the banner component and returns it, so
				// the component shows this entry's data only from this point on.
				m_objCurrentTopNotification = objData.SetData();
				m_objCurrentTopNotification.gameObject.SetActive(true);

				// StartCoroutine runs Play_TopNotification up to its first yield at once, so
				// m_bPlaying is already true when this call returns, and a second PlayNext in the
				// same frame leaves its entry queued.
				StartCoroutine(Play_TopNotification());
			}
		}

		private IEnumerator Play_TopNotification()
		{
			m_bPlaying = true;

			yield return StartCoroutine(Play_MoveDown());
			yield return StartCoroutine(Play_StopAndWait());
			yield return StartCoroutine(Play_MoveUp());
			// A pause at the top position before the next entry starts.
			yield return StartCoroutine(Play_StopAndWait());

			m_bPlaying = false;

			if (m_queueTopNotification.Count > 0)
			{
				PlayNext();
			}
		}

		private IEnumerator Play_MoveDown()
		{
			RectTransform rtfmTarget = m_objCurrentTopNotification.GetComponent<RectTransform>();
			// Snaps the banner to i_fTop_Y first, so each showing starts from the same height
			// whatever its last position was.
			rtfmTarget.anchoredPosition = new Vector2(rtfmTarget.anchoredPosition.x, m_objCurrentTopNotification.i_fTop_Y);

			Vector2 vtTargetPosition = new Vector2(rtfmTarget.anchoredPosition.x, m_objCurrentTopNotification.i_fBottom_Y);
			yield return StartCoroutine(TweenTool.UIPositionTween(rtfmTarget, vtTargetPosition, m_objCurrentTopNotification.i_fMoveTime, false, null));
		}

		private IEnumerator Play_StopAndWait()
		{
			yield return StartCoroutine(YieldTool.WaitForSecond(m_objCurrentTopNotification.i_fWaitTime, false, null));
		}

		private IEnumerator Play_MoveUp()
		{
			RectTransform rtfmTarget = m_objCurrentTopNotification.GetComponent<RectTransform>();

			Vector2 vtTargetPosition = new Vector2(rtfmTarget.anchoredPosition.x, m_objCurrentTopNotification.i_fTop_Y);
			yield return StartCoroutine(TweenTool.UIPositionTween(rtfmTarget, vtTargetPosition, m_objCurrentTopNotification.i_fMoveTime, false, null));
		}
	}
}

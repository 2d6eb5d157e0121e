/*
 * Popup for the weekly event, showing collected and target item counts, the raise count, the
 * reward box count, a done check mark and a live remaining-time line. Init fills these from
 * WeeklyEventManager on Open and whenever the event week number changes. Update refreshes the time
 * line every frame while the popup is open.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using tangent.gamelib.localization;
using tangent.tomrun.data;

namespace tangent.tomrun.ui.popup
{
	public class WeeklyEvent : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public Text i_txtItemCount;
		public Text i_txtRemainTime;
		public Text i_txtRaiseCount;
		public Text i_txtRewardCount;
		public GameObject i_objCheckMark;

		private bool m_bOpened;
		private TimeSpan m_tsRemainTime;

		private void Awake()
		{
			WeeklyEventManager.Event_OnChangeWeeklyEventWeekNumber += OnChange_WeeklyEventWeekNumber;

			// Open sets m_bOpened before activating, so an Awake triggered by that first
			// activation does not hide the popup again.
			if (m_bOpened == false)
			{
				gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
			WeeklyEventManager.Event_OnChangeWeeklyEventWeekNumber -= OnChange_WeeklyEventWeekNumber;
		}

		public void OnChange_WeeklyEventWeekNumber()
		{
			Init();
		}

		public void Open()
		{
			m_bOpened = true;

			gameObject.SetActive(true);
			BackButtonHandler.Instance.Push(this, false);

			Init();
		}

		private void Close()
		{
			m_bOpened = false;
			BackButtonHandler.Instance.Pop(this);

			gameObject.SetActive(false);
		}

		public void OnClick_Close()
		{
			Close();
		}

		#region BackButtonHandler.IBackButtonReceiver
		public void OnClick_BackButton()
		{
			Close();
		}
		#endregion

		#region UI
		private void Init()
		{
			int nObtainItemCount = WeeklyEventManager.Instance.ObtainItemCount;
			int nTargetItemCount = WeeklyEventManager.Instance.TargetItemCount;
			bool bComplete = WeeklyEventManager.Instance.IsDone;
			int nRaiseCount = WeeklyEventManager.Instance.RaiseCount;

			i_txtItemCount.text = string.Format("{0} / {1}", nObtainItemCount, nTargetItemCount);
			i_txtRaiseCount.text = string.Format("Raise {0}", nRaiseCount.ToString());
			i_txtRewardCount.text = string.Format("x{0}", WeeklyEventManager.Instance.GetRewardBoxCount(nRaiseCount));
			i_objCheckMark.SetActive(bComplete);

			m_tsRemainTime = TimeSpan.MaxValue;
			UpdateUI_RemainTime();
		}

		private void Update()
		{
			if (m_bOpened == true)
			{
				UpdateUI_RemainTime();
			}
		}

		private void UpdateUI_RemainTime()
		{
			WeeklyEventManager.Instance.CheckExpire();
			TimeSpan tsRemainTime = WeeklyEventManager.Instance.RemainTime;

			// A negative remaining span is shown as zero.
			if (tsRemainTime < TimeSpan.Zero)
			{
				tsRemainTime = TimeSpan.Zero;
			}

			// Both prefixes are followed by the same RemainTime value; only IsDone chooses between
			// them.
			string strLocalizeText = (WeeklyEventManager.Instance.IsDone == false) ? "Time: " : "Next: ";

			m_tsRemainTime = tsRemainTime;
			long lDays = (long)tsRemainTime.TotalDays;

			string strText = string.Empty;
			// Whole days decide the format: 2 days 5 hours gives "2 days left", while 5 h 7 min 9
			// s gives "05:07:09"; under a day, only hours, minutes and seconds appear.
			if (lDays > 0)
			{
				strText = string.Format("{0} days left", lDays);
			}
			else
			{
				strText = string.Format("{0:00}:{1:00}:{2:00}", tsRemainTime.Hours, tsRemainTime.Minutes, tsRemainTime.Seconds);
			}

			i_txtRemainTime.text = strLocalizeText + strText;
		}
		#endregion
	}
}

/*
 * Shows the popup for a completed weekly event, offering to open the reward boxes now or to raise
 * the challenge. On its first use, Open subscribes StopEffect to the lobby-show and run-start
 * events. It then records the week number and raise count, fills both choices, reveals the choice
 * menu after a delay and plays the Tada sound. Update compares the manager's current week with the
 * stored one every frame; once they differ, the raise choice is hidden and the countdown stops
 * updating. Opening now queues the boxes and hands over to the OpenMysteryBox popup, whose close
 * callback closes this one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using tangent.gamelib;
using tangent.tomrun.data;
using tangent.tomrun.ui.lobby;
using tangent.tomrun.ui.game;
using tangent.tomrun.sound;

namespace tangent.tomrun.ui.popup
{
	public class WeeklyEventReward : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public delegate void ONCLOSE();

		public GameObject i_objChoiceMenu;
		/// <summary>
		/// Seconds before the choice menu appears, so an early tap cannot pick an option while the
		/// popup is still animating in.
		/// </summary>
		public float i_fDelayShowMenu = 2.0f;
		public GameObject i_objRaise;
		public Text i_txtRewardCount_OpenNow;
		public Text i_txtDescription_OpenNow;
		public Text i_txtRemainTime;
		public Text i_txtRewardCount_Raise;
		public Text i_txtDescription_Raise;

		private ONCLOSE m_fnOnClose;
		private bool m_bInit;
		private bool m_bOpened;
		/// <summary>
		/// Any difference from the manager's current week counts as expired.
		/// </summary>
		private int m_nWeekNumber;
		/// <summary>
		/// Current raise level; the raise option previews level plus one.
		/// </summary>
		private int m_nRaiseCount;
		private bool m_bUpdateUI_Expire;

		private void Awake()
		{
			if (m_bOpened == false)
			{
				gameObject.SetActive(false);
			}
		}

		private void OnDestroy()
		{
		}

		public void Open(bool bCompleteWeeklyEvent, int nWeekNumber, int nRaiseCount, ONCLOSE fnOnClose = null)
		{
			// Guarded so the static events get one subscription, not one per Open.
			if (m_bInit == false)
			{
				LobbyUIManager.Event_OnLobbyMainShow += StopEffect;
				GameUIManager.OnStartRunning += StopEffect;
				m_bInit = true;
			}

			m_fnOnClose = fnOnClose;
			m_nWeekNumber = nWeekNumber;
			m_nRaiseCount = nRaiseCount;
			m_bUpdateUI_Expire = false;

			m_bOpened = true;
			gameObject.SetActive(true);
			BackButtonHandler.Instance.Push(this, false);

			// When the event is not complete, Init closes at once and runs the callback; the sound
			// below still plays.
			Init(bCompleteWeeklyEvent);

			SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Tada);
		}

		private void StopEffect()
		{
			SoundManager.Instance.StopEffect(SoundManager.EFFECT.Tada);
		}

		private void Hide()
		{
			gameObject.SetActive(false);
		}

		private void Close()
		{
			m_bOpened = false;
			BackButtonHandler.Instance.Pop(this);

			gameObject.SetActive(false);

			if (m_fnOnClose != null)
			{
				m_fnOnClose();
				m_fnOnClose = null;
			}
		}

		#region BackButtonHandler.IBackButtonReceiver
		/// <summary>
		/// Does nothing, so the popup can only be left through its two choice buttons.
		/// </summary>
		public void OnClick_BackButton()
		{
		}
		#endregion

		private void CheckExpire()
		{
			if (IsExpire() == true)
			{
				UpdateUI_ChangeWeekNumber();
			}
		}

		private bool IsExpire()
		{
			return (WeeklyEventManager.Instance.CurrentWeekNumber_WithExpireCheck != m_nWeekNumber);
		}

		#region UI
		private void Init(bool bCompleteWeeklyEvent)
		{
			if (bCompleteWeeklyEvent == false)
			{
				Close();
				return;
			}

			Init_OpenNow();
			Init_Raise();
			WaitAndShowMenu();
		}

		private void Init_OpenNow()
		{
			// Example: raise count 2 shows GetRewardBoxCount(2), while the raise option shows
			// GetRewardBoxCount(3).
			i_txtRewardCount_OpenNow.text = string.Format("x{0}", WeeklyEventManager.Instance.GetRewardBoxCount(m_nRaiseCount));
			i_txtDescription_OpenNow.text = "No More Challenge";
		}

		private void Init_Raise()
		{
			i_objRaise.SetActive(true);

			i_txtRewardCount_Raise.text = string.Format("x{0}", WeeklyEventManager.Instance.GetRewardBoxCount(m_nRaiseCount + 1));
			i_txtDescription_Raise.text = string.Format("I can pick up {0} more items in this week", WeeklyEventManager.Instance.GetTargetItemCount_AddedByRaise(m_nRaiseCount + 1));
		}

		private void WaitAndShowMenu()
		{
			i_objChoiceMenu.SetActive(false);
			// The coroutine needs the object active, which Open ensured before Init.
			StartCoroutine(Play_WaitAndShowMenu());
		}

		private IEnumerator Play_WaitAndShowMenu()
		{
			yield return new WaitForSeconds(i_fDelayShowMenu);
			ShowMenu();
		}

		private void ShowMenu()
		{
			i_objChoiceMenu.SetActive(true);
		}

		/// <summary>
		/// Runs only while the popup is active, so expiry is not checked while it is hidden.
		/// </summary>
		private void Update()
		{
			CheckExpire();
			UpdateUI_RemainTime();
		}

		private void UpdateUI_RemainTime()
		{
			if (IsExpire() == true)
			{
				return;
			}

			TimeSpan tsRemainTime = WeeklyEventManager.Instance.RemainTime;

			string strText = string.Empty;
			// Example: 2 days 5 hours gives TotalDays 2.2 and "2 days left"; 5 h 3 m 7 s gives
			// "05:03:07".
			if (tsRemainTime.TotalDays >= 1)
			{
				strText = string.Format("{0} days left", ((long)tsRemainTime.TotalDays).ToString());
			}
			else
			{
				strText = string.Format("{0:00}:{1:00}:{2:00}", tsRemainTime.Hours, tsRemainTime.Minutes, tsRemainTime.Seconds);
			}

			i_txtRemainTime.text = strText;
		}

		private void UpdateUI_ChangeWeekNumber()
		{
			if (m_bUpdateUI_Expire == true)
			{
				return;
			}

			// After expiry only the open-now choice remains.
			i_objRaise.SetActive(false);
			i_txtDescription_OpenNow.text = "Congratulation!";
		}

		public void OnClick_OpenNow()
		{
			OpenNow();
		}

		public void OnClick_Raise()
		{
			// Raising closes the popup without queuing any boxes.
			WeeklyEventManager.Instance.Raise();
			Close();
		}

		private void OpenNow()
		{
			// Pushes one common box per count; a count of zero pushes none, and the mystery box
			// popup then closes at once, which closes this one too.
			for (int i = WeeklyEventManager.Instance.GetRewardBoxCount(m_nRaiseCount); i > 0; --i)
			{
				MysteryBoxManager.Instance.PushMysteryBox(MysteryBoxManager.MysteryBoxType.COMMON);
			}
			// Hide rather than Close keeps the back-button entry and callback pending until the
			// mystery box popup finishes.
			Hide();
			PopupManager.Instance.i_objOpenMysteryBox.Open(OnClose_MysteryBox);
		}

		public void OnClose_MysteryBox()
		{
			Close();
		}
		#endregion
	}
}

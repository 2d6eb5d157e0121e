/*
 * Shows a three-second countdown using digit sprites before a paused run resumes, and announces
 * its start and finish through static events. A pause that arrives mid-count clears m_bContinue,
 * so the coroutine ends early without raising OnFinishCountdown, which GameUIManager listens to in
 * order to resume.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace tangent.tomrun.ui.game.countdown {
	public class Countdown : MonoBehaviour {
		public delegate void ON_START_COUNTDOWN();
		public static event ON_START_COUNTDOWN		OnStartCountdown;
		public delegate void ON_FINISH_COUNTDOWN();
		public static event ON_FINISH_COUNTDOWN		OnFinishCountdown;

		public Sprite[]		i_asprDigit;
		public Image        i_imgRemainTime;

		bool m_bContinue;

		private const float RESUME_COUNTDOWN_TARGET_TIME = 3;

		void Awake() {
			GameUIManager.OnPauseRunning += OnPauseRunning;
		}

		public void OnPauseRunning() {
			Stop();
		}

		public void Close() {
			gameObject.SetActive(false);
		}

		void Stop() {
			m_bContinue = false;
		}

		public void StartResumeCountDown() {
			gameObject.SetActive(true);
			m_bContinue = true;

			StartCoroutine(PlayResumeCountDown());

			if (OnStartCountdown != null) {
				OnStartCountdown();
			}
		}

		IEnumerator PlayResumeCountDown() {
			float fRemainTime = RESUME_COUNTDOWN_TARGET_TIME;
			while (fRemainTime > 0f && m_bContinue) {
				// The digit is the remaining time rounded up: 3.0 and 2.4 both show sprite index
				// 2, and 0.3 shows index 0, so i_asprDigit needs at least three entries.
				int nDisplayTime = (int)Mathf.Ceil(fRemainTime);
				i_imgRemainTime.sprite = i_asprDigit[nDisplayTime - 1];
				// Unscaled time keeps the count moving even when the time scale is set to zero.
				fRemainTime -= Time.unscaledDeltaTime;
				yield return null;
			}

			Close();

			// The panel closes whether the count finished or was stopped, but only a finished
			// count raises the event.
			if (m_bContinue && OnFinishCountdown != null) {
				OnFinishCountdown();
			}
		}
	}
}

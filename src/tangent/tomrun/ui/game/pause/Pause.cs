/*
 * The pause panel opens on OnPauseRunning and registers with the back-button stack, so Escape acts
 * like Resume. Home and Resume both pop it from the stack before handing control back to
 * GameUIManager.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;

namespace tangent.tomrun.ui.game.pause {
	public class Pause : MonoBehaviour, BackButtonHandler.IBackButtonReceiver {
		public GameObject				i_objPauseUI;

		public Text i_txtTitle;
		public Text i_txtResume;

		private void Awake() {
			GameUIManager.OnPauseRunning	+= OnPauseRunning;
			// The title is filled with the daily-quest phrase, not a pause phrase.
			i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "QUEST_DAILY_QUEST").Text;
			i_txtResume.text = LocalizationManager.Instance.GetPhrase("UI", "PAUSE_RESUME").Text;
		}

		public void OnPauseRunning() {
			Open();
		}

		public void OnClick_Home() {
			Close();
			GameUIManager.Instance.ReturnToLobby();
		}

		public void OnClick_Resume() {
			Close();
			// Closing pops this panel before the resume countdown starts.
			GameUIManager.Instance.OnClick_Resume();
		}

		public void OnClick_BackButton() {
			OnClick_Resume();
		}

		void Open() {
			BackButtonHandler.Instance.Push(this);
			i_objPauseUI.SetActive(true);
		}

		public void Close() {
			BackButtonHandler.Instance.Pop(this);
			CloseForce();
		}

		/// <summary>
		/// Hides the panel without popping the stack; GameUIManager.StartGame uses this for a panel
		/// that may not be on the stack.
		/// </summary>
		public void CloseForce() {
			i_objPauseUI.SetActive(false);
		}
	}
}

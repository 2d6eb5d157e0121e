/*
 * Routes the Escape key to whichever receiver sits on top of a stack that UI panels push
 * themselves onto when they open and pop when they close. Back only peeks, so a receiver leaves
 * the stack when its own close path calls Pop, as Pause and Continue do. Push and Pop also show or
 * hide the lobby main screen whenever a LobbyUIManager entry becomes covered or becomes the top
 * again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

namespace tangent.tomrun.ui {
	public class BackButtonHandler : MonoBehaviour {
		public interface IBackButtonReceiver {
			void OnClick_BackButton();
		}

		/// <summary>
		/// Set only by the first Awake while it is null; DataClear resets it so a later instance
		/// can take over.
		/// </summary>
		public static BackButtonHandler Instance = null;

		Stack<IBackButtonReceiver> m_stackReceiver;

		private void Awake() {
			if (Instance == null) {
				Instance = this;
			}

			m_stackReceiver = new Stack<IBackButtonReceiver>();
		}

		void Update() {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				Back();
			}
		}

		public void DataClear() {
			m_stackReceiver.Clear();
			Instance = null;
		}

		private void Back() {
			// In the Loading and ReLogin scenes the key is ignored outright.
			if (Util.CheckCurrentScene("Loading") ||
				Util.CheckCurrentScene("ReLogin")) {
				return;
			}

			if (m_stackReceiver.Count == 0 &&InGameManager.Instance.GetState() != InGameManager.STATE.START_INGAME) {
				return;
			}

			IBackButtonReceiver objReceiver = m_stackReceiver.Peek();
			objReceiver.OnClick_BackButton();
		}

		/// <summary>
		/// With isPrevClose and more than one entry, the current top is closed through its own back
		/// handler before the new receiver goes on.
		/// </summary>
		public void Push(IBackButtonReceiver objReceiver, bool isPrevClose = false) {
			if (isPrevClose && m_stackReceiver.Count > 1) {
				m_stackReceiver.Peek().OnClick_BackButton();
			}

			if (objReceiver is ui.lobby.LobbyUIManager) {
				ui.lobby.LobbyUIManager.Instance.OnLobbyMainShow();
			}
			else if (m_stackReceiver.Count > 0 && m_stackReceiver.Peek() is ui.lobby.LobbyUIManager) {
				ui.lobby.LobbyUIManager.Instance.OnLobbyMainHide();
			}
			m_stackReceiver.Push(objReceiver);
		}
		
		/// <summary>
		/// Popping the lobby hides its main screen and then unwinds every entry: other receivers
		/// get their back handler, which is expected to pop them, and lobby entries are popped
		/// directly.
		/// </summary>
		public void Pop(IBackButtonReceiver objReceiver) {
			if (objReceiver is ui.lobby.LobbyUIManager) {
				ui.lobby.LobbyUIManager.Instance.OnLobbyMainHide();

				if (m_stackReceiver.Count > 0) {
					for (int i = m_stackReceiver.Count; i > 0; i--) {
						if (!(m_stackReceiver.Peek() is ui.lobby.LobbyUIManager)) {
							m_stackReceiver.Peek().OnClick_BackButton();
						}
						else {
							m_stackReceiver.Pop();
						}
					}
					return;
				}
			}

			// A mismatch is logged and pauses the editor, but the top entry is still popped below.
			if (m_stackReceiver.Peek() != objReceiver) {
				Debug.LogError("Wrong Receiver!");
				Debug.Break();
			}

			CheckStackEmpty();

			m_stackReceiver.Pop();

			if (m_stackReceiver.Count > 0 && m_stackReceiver.Peek() is ui.lobby.LobbyUIManager) {
				ui.lobby.LobbyUIManager.Instance.OnLobbyMainShow();
			}
		}

		private void CheckStackEmpty() {
			if (m_stackReceiver.Count == 0) {
				Debug.LogError("BackButtonReceiver Stack is empty");
				Debug.Break();
			}
		}
	}
}

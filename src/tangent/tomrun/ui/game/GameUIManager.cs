/*
 * Drives the in-game UI through a run: starting, pausing, a resume countdown, death, the continue
 * offer, the result screen and the return to the lobby. Each step updates GameDataManager and then
 * raises one of the static events that other panels subscribe to, such as Countdown and Pause,
 * which listen for OnPauseRunning. On death, Continue reports back through OnClose_Continue, which
 * either resumes the run or goes to the result. Saving player preferences is turned off while a
 * run is playing and turned back on at death and at the return to the lobby.
 */
using UnityEngine;
using System.Collections;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using tangent.tomrun.flurry;
using tangent.tomrun.item;
using tangent.tomrun.firebaseanalyticsmanager;
using tangent.tomrun.ui.game.pause;
using tangent.tomrun.ui.popup;

namespace tangent.tomrun.ui.game {
	public class GameUIManager : MonoBehaviour {
		/// <summary>
		/// Overwritten by every Awake, unlike BackButtonHandler, so the most recently woken manager
		/// wins.
		/// </summary>
		public static GameUIManager Instance = null;

		public delegate void ON_START_RUNNING();
		/// <summary>
		/// The events are static, so subscribers outlive this instance; DataClear sets each one to
		/// null.
		/// </summary>
		public static event ON_START_RUNNING					OnStartRunning;
		public delegate void ON_CONTINUE_RUNNING();
		public static event ON_CONTINUE_RUNNING				OnContinueRunning;
		public delegate void ON_RESUME_RUNNING();
		public static event ON_RESUME_RUNNING					OnResumeRunning;
		public delegate void ON_PAUSE_RUNNING();
		public static event ON_PAUSE_RUNNING					OnPauseRunning;
		public delegate void ON_FINISH_RUNNING();
		public static event ON_FINISH_RUNNING					OnFinishRunning;
		public delegate void ON_EXPIRE_RUNNING_ITEM(int nID);
		public static event ON_EXPIRE_RUNNING_ITEM				OnExpireRunningItem;

		public GameObject                           i_cvsGame;
        public ui.game.running.Running				i_objRunningUI;
        public ui.game.running.Continue				i_objContinue;
        public ui.game.pause.Pause					i_objPauseUI;
        public ui.game.countdown.Countdown			i_objCountdown;
        public ui.game.result.Result				i_objResultUI;

		void Awake() {
			Instance = this;

			// A finished resume countdown is what actually resumes the run; pressing Resume only
			// starts the countdown.
			ui.game.countdown.Countdown.OnFinishCountdown				+= OnFinish_ResumeCountdown;
		}

		/// <summary>
		/// Clears all subscribers and unhooks the countdown handler so that a later manager does
		/// not receive the events for this one.
		/// </summary>
		public void DataClear() {
			OnStartRunning = null;
			OnContinueRunning = null;
			OnResumeRunning = null;
			OnPauseRunning = null;
			OnFinishRunning = null;
			OnExpireRunningItem = null;
			ui.game.countdown.Countdown.OnFinishCountdown				-= OnFinish_ResumeCountdown;

			Instance = null;
		}

		public void OpenGameUI()
		{
			i_cvsGame.SetActive(true);
		}

		public void CloseGameUI()
		{
			// The running UI is closed only when its root object is active, so Close is not called
			// on a panel that is already hidden.
			if (i_objRunningUI.i_objRunningUI.activeSelf) {
                i_objRunningUI.Close();
			}
            i_cvsGame.SetActive(false);
		}

		public void StartGame(bool bRestart)
		{
			// Saving preferences is held off while a run is in play and allowed again on death or
			// on the way back to the lobby.
			data.PlayerPrefsManager.Instance.Inhibit_UpdatePlayerPrefs();

			// On a restart, the running UI is closed before it is opened again, so Open starts
			// from a closed panel.
			if(bRestart)
			{
                i_objRunningUI.Close();
			}

            i_objRunningUI.Open();
            // CloseForce hides the pause and result panels without popping anything from the
            // back-button stack.
            i_objPauseUI.CloseForce();
            i_objCountdown.Close();
            i_objResultUI.CloseForce();

            UserTaskManager.Instance.OnStartRunning();

            // StartCoroutine runs the routine up to its first yield right away, so OnStartRunning
            // fires before StartGame returns.
            StartCoroutine(WaitAndStartRunning());
		}

		IEnumerator WaitAndStartRunning() {
			StartRunning();
			yield return null;
		}

		void StartRunning() {
			if(OnStartRunning != null) {
				OnStartRunning();
			}
		}

		public void OnClick_Pause() {
			Pause();
		}

		/// <summary>
		/// The run data is paused before OnPauseRunning fires; the listeners then stop any
		/// countdown and open the pause panel.
		/// </summary>
		void Pause() {
			GameDataManager.Instance.PauseRunning();

			if(OnPauseRunning != null) {
				OnPauseRunning();
			}
		}

		public void OnClick_Resume() {
            i_objCountdown.StartResumeCountDown();
		}

		public void OnFinish_ResumeCountdown() {
			Resume();
		}

		void Resume() {
			GameDataManager.Instance.ResumeRunning();

			if(OnResumeRunning != null) {
				OnResumeRunning();
			}
		}

		public void AddRunningScore(float fDeltaDistance) {
			GameDataManager.Instance.AddRunningScore(fDeltaDistance);
		}

		public void OnNearMiss() {
		}

		public void ObtainItem(ITEM_PREDEFINED_ID eID) {
			ObtainItem((int)eID);
		}

		/// <summary>
		/// Shield, jump and heal go to the inventory; the mystery box and weekly item go to their
		/// managers; double coin, magnet, water and concentration become timed running items. Other
		/// IDs only reach the task count below.
		/// </summary>
		public void ObtainItem(int nID) {
			Debug.Log("Obtain Running Item : " + nID);

			switch(nID) {
				case (int)ITEM_PREDEFINED_ID.SHILED:
				case (int)ITEM_PREDEFINED_ID.JUMP:
				case (int)ITEM_PREDEFINED_ID.HEAL:
					Inventory.Instance.AddItem(nID);
					break;
				case (int)ITEM_PREDEFINED_ID.MYSTERY_BOX:
					data.MysteryBoxManager.Instance.PushMysteryBox(data.MysteryBoxManager.MysteryBoxType.COMMON);
					break;
				case (int)ITEM_PREDEFINED_ID.WEEKLY_ITEM:
					data.WeeklyEventManager.Instance.ObtainItem();
					break;
				case (int)ITEM_PREDEFINED_ID.DOUBLE_COIN:
				case (int)ITEM_PREDEFINED_ID.MAGNET:
				case (int)ITEM_PREDEFINED_ID.WATER:
				case (int)ITEM_PREDEFINED_ID.CONCENTRATION:
					GameDataManager.Instance.ObtainRunningItem(nID);
					break;
			}

			// Every obtained item counts once toward user tasks, whatever branch it took.
			UserTaskManager.Instance.OnObtainItem(nID, 1);
		}

		public void CancelRunningItem(int nID) {
			Debug.Log("Cancel Running Item : " + nID);

			GameDataManager.Instance.CancelRunningItem(nID);
		}

		public void ExpireRunningItem(int nID) {
			Debug.Log("Expire Running Item : " + nID);

			// The run data drops the item before listeners hear OnExpireRunningItem.
			GameDataManager.Instance.ExpireRunningItem(nID);

			if(OnExpireRunningItem != null) {
				OnExpireRunningItem(nID);
			}
		}

		public void FinishInhibitItem(int nID) {
			GameDataManager.Instance.FinishInhibitItem(nID);
		}

		public void ObtainCoin() {
			GameDataManager.Instance.AddCoin(1);
		}

		public void ObtainGoldPocketCoin(int nAddGoldPocketCoin) {
			GameDataManager.Instance.AddGoldPocketCoin(nAddGoldPocketCoin);
		}

		public void ObtainSpecialCoin() {
			GameDataManager.Instance.AddSpecialCoin(1);
		}

		public void ObtainLetter() {
			DailyMissionDataManager.Instance.ObtainOneLetter();
		}

		public void OnTomDead() {
			// Saving is allowed again the moment Tom dies, before the continue offer is shown.
			PlayerPrefsManager.Instance.Allow_UpdatePlayerPrefs(true);

			GameDataManager.Instance.TomDead();
            i_objRunningUI.OnTomDead();
			OpenContinueUI();
		}

		void OpenContinueUI() {
			// PEANUT is the currency that Continue weighs against the run's continue cost; back
			// and blank clicks are ignored for 0.5 seconds after the panel opens.
			long remainDia = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT);
			long lKeyForContinue = GameDataManager.Instance.RunningData.KeyForContinue;

            i_objContinue.Init(OnClose_Continue, remainDia, lKeyForContinue, 0.5f);
		}
        
        /// <summary>
        /// Continue calls this once when it closes: true only from Save Me with enough PEANUT,
        /// false on timeout, back or blank.
        /// </summary>
        void OnClose_Continue(bool bContinue) {
			if (bContinue) {
				TryContinue();
			}
			else {
				StartGameResult();
			}
		}

		private void TryContinue()
		{
			// When ContinueRunning returns false, the code falls through to the result screen as
			// if the player had declined.
			if(GameDataManager.Instance.ContinueRunning())
			{
				// Saving is inhibited again because the run goes on.
				data.PlayerPrefsManager.Instance.Inhibit_UpdatePlayerPrefs();

				i_objRunningUI.ContinueRunning();

				if (OnContinueRunning != null)
				{
					OnContinueRunning();
				}
			}
			else
			{
				Debug.Log("not enough keys for continue");
				StartGameResult();
			}
		}

		public void StartGameResult() {
			FinishRunning();
		}

		void FinishRunning() {
			// Listeners hear OnFinishRunning before user tasks record the run's coins and before
			// the result panel opens.
			if (OnFinishRunning != null) {
				OnFinishRunning();
			}

			UserTaskManager.Instance.OnEndRunning(GameDataManager.Instance.RunningData.Coin);

            i_objResultUI.Open();
		}

		public void ReturnToLobby() {
			// Saving is re-enabled and the game closed before the lobby starts; the review prompt
			// and the interstitial ad come after it.
			PlayerPrefsManager.Instance.Allow_UpdatePlayerPrefs(true);
			data.GameDataManager.Instance.CloseGame();
			UIManager.Instance.StartLobby();
            CheckReviewPopup();
            AdInterstitial.Instance.ShowIfPossible();
		}

		void CheckReviewPopup()
		{
			// The prompt shows once, when the flag is still false and the play count has reached
			// the configured threshold; the flag is set before the popup opens, so it will not
			// show again.
			int playCount = EtcConfigManager.Instance.GetInteger("ReviewOpen_GamePlayCount");

            if (SharedData.Instance.isReviewOpen == false &&
                SharedData.Instance.reviewGamePlayCount >= playCount)
            {
				SharedData.Instance.isReviewOpen = true;

                ConfirmPopup.Instance.Open(
                    string.Empty,
                    LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_REVIEW").Text,
                    delegate (ConfirmPopup.RESULT result)
                    {
                        if (result == ConfirmPopup.RESULT.OK)
                        {
                            Application.OpenURL("market://details?id=com.velrovo.puppy");
                        }
                        return;
                    },
                    ConfirmPopup.BUTTON_TYPE.CANCEL_OK
                    );
            }

        }

		public void OnStartGoldPocket()
		{
            i_objRunningUI.OnStartGoldPocket();
		}

		/// <summary>
		/// Unity calls this when the app loses or regains focus; the run is paused only when the
		/// app goes into the background during RUNNING.
		/// </summary>
		public void OnApplicationPause(bool isPause)
        {
            if (isPause &&
                GameDataManager.Instance.RunningData != null &&
                (GameDataManager.Instance.RunningData.CurrentState == RunningData.State.RUNNING))
            {
                Pause();
            } 
        }
	}
}

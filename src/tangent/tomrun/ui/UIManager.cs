/*
 * Switches the screen between the lobby and a running game, and holds a few shared helpers. Awake
 * publishes the static Instance and listens for the end of a run, which it hands to
 * GameDataManager. Start shows the popup canvas, enters the lobby and prepares both kinds of ad.
 * StartLobby and StartGame swap the lobby and game UIs. ShowAdRewardVideo wraps a rewarded ad with
 * a loading indicator and an optional music pause.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

using UnityStandardAssets.CrossPlatformInput;

using tangent.gamelib.debug;
using tangent.gamelib.localization;
using tangent.tomrun.sound;
using tangent.tomrun.data;
using tangent.tomrun.google;
using tangent.tomrun.item;
using tangent.tomrun.lobbyoption;

using tangent.tomrun.ui;
using tangent.tomrun.ui.popup;
using tangent.tomrun.ui.lobby;
using tangent.tomrun.ui.lobby.main;
using tangent.tomrun.ui.game;
using tangent.tomrun.network;
using tangent.tomrun.store;
using System;

using JsonFx.Json;
using LitJson;

using tangent.gamelib;
using System.Collections.Generic;
using tangent.tomrun.achievement;
using tangent.tomrun.inventory;
using tangent.tomrun.daily;
using tangent.tomrun.gift;
using tangent.tomrun.weekly;
using tangent.tomrun.campaign;
using tangent.tomrun.www;
using tangent.tomrun.ui.lobby.main.gashapon;
using tangent.tomrun.ui.lobby.main.statistics;

namespace tangent.tomrun.ui
{
	public class UIManager : MonoBehaviour
	{
		public delegate void ON_START_LOBBY();
		public static event ON_START_LOBBY OnStartLobby;

		public static UIManager Instance = null;

		public Transform i_tfmTom;

		public GameObject i_cvsPopup;

		void Awake()
		{
			Instance = this;

			GameUIManager.OnFinishRunning += OnFinishRunning;
		}

		void Start()
		{
			i_cvsPopup.SetActive(true);

			StartLobby();

			AdInterstitial.Instance.Prepare();
			AdRewardVideo.Instance.Prepare();
		}

		/// <summary>
		/// Drops every OnStartLobby subscriber and clears the static Instance.
		/// </summary>
		public void DataClear()
		{
			OnStartLobby = null;
			Instance = null;
		}

		public void StartLobby()
		{
			GameUIManager.Instance.CloseGameUI();
			LobbyUIManager.Instance.OpenLobbyUI();

			// Subscribers run after the lobby UI is already open and before UserTaskManager is
			// told that the lobby was entered.
			if (OnStartLobby != null)
			{
				OnStartLobby();
			}

			UserTaskManager.Instance.OnEnterLobby();
		}

		private void CheckReviewPopup()
		{

			int count = EtcConfigManager.Instance.GetInteger("ReviewOpen_GamePlayCount");
			
			if (SharedData.Instance.isReviewOpen == false && SharedData.Instance.reviewGamePlayCount >= count)
			{
				SharedData.Instance.isReviewOpen = true;
				ConfirmPopup.Instance.Open(string.Empty, LocalizationManager.Instance.GetPhrase("UI","NOTIFY_REVIEW").Text, null, ConfirmPopup.BUTTON_TYPE.OK, false, false);
			}
		}

		public void StartGame(bool bRestart = false)
		{
			GameDataManager.Instance.NewGame();

			// A restart keeps the game UI open and skips the lobby-to-game swap; only the game
			// data reset and GameUIManager.StartGame run again.
			if (bRestart == false)
			{
				LobbyUIManager.Instance.CloseLobbyUI();
				GameUIManager.Instance.OpenGameUI();
			}

			GameUIManager.Instance.StartGame(bRestart);
		}

		public void OnFinishRunning()
		{
			GameDataManager.Instance.FinishGame();
		}

		void D_HeyTom_ReadyToRun()
		{
			Quaternion qRotation = i_tfmTom.rotation;
			qRotation.y = 0f;
			i_tfmTom.rotation = qRotation;

			D_HeyTom_Pause();
		}

		public void D_HeyTom_Pause()
		{
			Animator animator = i_tfmTom.GetComponent<Animator>();
			// Speed 0 freezes the animator on its current frame; D_HeyTom_Resume restores normal
			// playback with speed 1.
			animator.speed = 0.0f;
		}

		public void D_HeyTom_Resume()
		{
			Animator animator = i_tfmTom.GetComponent<Animator>();
			animator.speed = 1.0f;
		}

		void D_HeyTom_StopAndLookAtMe()
		{
			Vector3 vRotation = i_tfmTom.eulerAngles;
			// Only the yaw changes; the x and z angles are kept, so the model turns to 180 degrees
			// about the vertical axis.
			vRotation.y = 180.0f;
			i_tfmTom.eulerAngles = vRotation;
		}

		public void ShowAdRewardVideo(Action<bool> callBack, bool isSound)
		{
			StartCoroutine(AdRewardVideoWait(callBack,isSound));
		}

		private IEnumerator AdRewardVideoWait(Action<bool> callBack, bool isSound)
		{
			if (SharedData.Instance.isOnline == false)
			{
				ConfirmPopup.Instance.Open(string.Empty, LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NETWORK_CONNECT").Text, null, ConfirmPopup.BUTTON_TYPE.OK, false, false);
				// When offline, only the popup is shown and the callback is never invoked.
				yield return null;
			}
			else
			{
				bool isAdEnd = false;
				if (isSound) SoundManager.Instance.StopBGM();
				PopupManager.Instance.i_objLoadingIndicator.Open();
				AdRewardVideo.Instance.ShowIfPossible((bool isSuccess) =>
				{
					isAdEnd = true;

					if (callBack != null)
					{
						callBack(isSuccess);
					}

				});
				// The ad result arrives through the lambda, so the coroutine polls isAdEnd once
				// per frame; the caller's callback therefore runs before the indicator closes and
				// the music restarts.
				while(!isAdEnd)
				{
					yield return new WaitForEndOfFrame();
				}

				PopupManager.Instance.i_objLoadingIndicator.Close();
				if (isSound) SoundManager.Instance.StartBGM();

			}
		}

		public void OnClick_InAppStoreRefundInfo()
		{
			Application.OpenURL("http://www.velrovo.com/refundkr.html");
		}
	}
}

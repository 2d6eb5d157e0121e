/*
 * Drives the settings page: sound toggles, language choice, cloud save and load, support links,
 * GDPR consent, purchase restore, and a server check that can grant items. Open registers the page
 * with BackButtonHandler and refreshes every label through UpdateUI, which runs again after each
 * toggle or sign-in change. Long operations open a loading or billing indicator first and close it
 * in their completion callback, then report through ConfirmPopup. Several paths end by reloading
 * the game through the "Restart" scene.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using tangent.tomrun.sound;
using UnityEngine.SceneManagement;
using tangent.tomrun.item;
using tangent.tomrun.billing;

namespace tangent.tomrun.ui.popup
{
    public class Setting : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        //External References
        public Text i_txtTitle;
        public Text i_txtBGM;
        public GameObject i_objBGMCheck;
        //Check Mark
        public Text i_txtEffect;
        public GameObject i_objEffectCheck;
        public Text i_txtLanguage;
        /// <summary>
        /// Child language popup; Close shuts it if it is still open.
        /// </summary>
        public SelectLanguagePopup m_Language;
        public Text i_txtUserID;
        public Text i_txtSuppot;
        public GameObject i_objGoogleButton;
        public Text i_txtGoogle;
        public GameObject i_objGDPRButton;
        /// <summary>
        /// Child consent popup opened by OnClick_GDPR.
        /// </summary>
        public GDPR m_GDPR;
        public Text i_txtVersion;

        /// <summary>
        /// Endpoint and game identifier posted by WaitCheckProcess.
        /// </summary>
        const string url = "https://reward-server.example:33364/GameData/GameReward.aspx";
        const string GameID = "YOUR_GAME_ID";

        public GameObject i_objRefund;
        public Text i_txtRefund;

        public Text i_txtDone;

        //=================================================================================================

        //=================================================================================================

        #region Unity Functions

        private void Awake()
        {
            // Set once here; UpdateUI does not change it.
            i_txtVersion.text = SharedData.Instance.versionInfo;
            // Both objects start hidden.
            i_objGoogleButton.SetActive(false);
            i_objRefund.SetActive(false);
        }
        #endregion

        //=================================================================================================

        //=================================================================================================

        public void Open()
        {
            BackButtonHandler.Instance.Push(this, false);

            this.gameObject.SetActive(true);
            UpdateUI();
        }

        public void Close()
        {
            // The language popup is closed first, so it is not left registered with
            // BackButtonHandler or visible over a hidden settings page.
            if (m_Language.gameObject.activeSelf)
            {
                m_Language.Close();
            }

            //  Pop from BackButtonHandler
            BackButtonHandler.Instance.Pop(this);

            CloseForce();
        }

        public void CloseForce()
        {
            this.gameObject.SetActive(false);
        }

        public void OnClick_BackButton()
        {
            Close();
        }
        public void OnClick_Close()
        {
            Close();
        }

        void UpdateUI()
        {
            i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_TITLE").Text;
            i_txtDone.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_DO_DONE").Text;

            i_txtBGM.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_BGM_SOUND").Text;
            // The check object is shown when the sound is off, so an IsBGMSound of true hides it.
            // The effect check below follows the same rule.
            i_objBGMCheck.SetActive(!tomrun.sound.SoundManager.Instance.IsBGMSound);
            i_txtEffect.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_EFFECT_SOUND").Text;
            i_objEffectCheck.SetActive(!tomrun.sound.SoundManager.Instance.IsEffectSound);
            i_txtLanguage.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_LANGUAGE").Text;

            i_txtUserID.text = MyInfo.Instance.UserID;
            i_txtSuppot.text = LocalizationManager.Instance.GetPhrase("UI", "SETTING_SUPPOT").Text;

            // The GDPR button appears only for players flagged as in a GDPR country.
            i_objGDPRButton.SetActive(SharedData.Instance.isGDPRCountry);

        }

        public void ReStart()
        {
            SceneManager.LoadScene("Restart");
        }

        #region Option Menu

        public void OnClick_BGMSound()
        {
            SoundManager.Instance.SwitchBGM();
            // Re-run so the check mark follows the new state.
            UpdateUI();
        }

        public void OnClick_EffectSound()
        {
            SoundManager.Instance.SwitchEffectSound();
            UpdateUI();
        }

        public void OnClick_Language()
        {
            m_Language.Open();
        }

        public void OnClick_CloudSave()
        {
            PopupManager.Instance.i_objConnectBilling.Open();

            // The first argument is true here and false in OnClick_CloudLoad, where the result is
            // handled as a load.
            GameCenterManager.Instance.SaveAndLoadData(true, delegate (bool isSuccess)
            {
                // The indicator closes on both outcomes before the result is shown, and a failed
                // save reuses the CLOUD_LOAD_NO_DATA phrase.
                PopupManager.Instance.i_objConnectBilling.Close();

                string msg = string.Empty;
                if (isSuccess == true)
                {
                    msg = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CLOUD_SAVE_SUCCESS").Text;
                }
                else
                {
                    msg = LocalizationManager.Instance.GetPhrase("UI", "CLOUD_LOAD_NO_DATA").Text;
                }

                ConfirmPopup.Instance.Open(string.Empty, msg);

            });
        }

        public void OnClick_CloudLoad()
        {
            // Opened before the confirmation, so each branch must close it: the load callback
            // after OK, or the else branch on cancel.
            PopupManager.Instance.i_objLoadingIndicator.Open();
            ConfirmPopup.Instance.Open(string.Empty, LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CLOUD_LOAD").Text, delegate (ConfirmPopup.RESULT result)
            {
                if (result == ConfirmPopup.RESULT.OK)
                {
                    GameCenterManager.Instance.SaveAndLoadData(false, delegate (bool isSuccess)
                    {
                        PopupManager.Instance.i_objLoadingIndicator.Close();

                        string msg = string.Empty;
                        if (isSuccess == true)
                        {
                            // Set only on a successful load, before any restart happens.
                            SharedData.Instance.isCloudLoad = true;
                            msg = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CLOUD_LOAD_SUCCESS").Text;
                        }
                        else
                        {
                            msg = LocalizationManager.Instance.GetPhrase("UI", "CLOUD_LOAD_NO_DATA").Text;
                        }

                        // Replaces the content of the confirmation already open instead of opening
                        // a new one. The game restarts only after a successful load, once the
                        // player dismisses this message.
                        ConfirmPopup.Instance.ChangeContent(string.Empty, msg, delegate (ConfirmPopup.RESULT confirmResult)
                        {
                            if (isSuccess == true && result == ConfirmPopup.RESULT.OK)
                            {
                                ReStart();
                            }

                        }, ConfirmPopup.BUTTON_TYPE.OK, false, false);
                    });
                }
                else
                {
                    PopupManager.Instance.i_objLoadingIndicator.Close();
                }
            }, ConfirmPopup.BUTTON_TYPE.CANCEL_OK, true, false);

        }

        public void OnClick_UserId()
        {
        }

        public void OnClick_Suppot()
        {
            // Opens the Korean help page when the current language name is exactly "Korean" and
            // the English page for every other language.
            if (string.Compare(LocalizationManager.Instance.Language, "Korean") == 0)
            {
                Application.OpenURL("https://support.example/hc/ko");
            }
            else
            {
                Application.OpenURL("https://support.example/hc/en-us");
            }
        }


        public void OnClick_CheckProcess()
        {
            // Runs as a coroutine because it waits on a web request.
            StartCoroutine(WaitCheckProcess());
        }

        IEnumerator WaitCheckProcess()
        {
            PopupManager.Instance.i_objLoadingIndicator.Open();

            string userID = MyInfo.Instance.UserID;

            WWWForm form = new WWWForm();
            form.AddField("idx", userID);
            form.AddField("gameid", GameID);
            // Posts the user id as "idx" and the game id as "gameid".
            WWW w = new WWW(url, form);

            yield return w;
            // A request error is only logged; no popup appears, and the indicator is still closed
            // at the end.
            if (!string.IsNullOrEmpty(w.error))
            {
                TLog.Log("Check Process Error : " + w.error);
            }
            else
            {
                string value = w.text;
                TLog.Log("Check Process Ok : " + w.text);

                // The response body is read as an integer count, so 0 or less shows the failure
                // message. For example, "50" shows the success text with 50 filled in and adds 50
                // PEANUT items to the inventory.
                if (int.Parse(value) <= 0)
                {
                    ConfirmPopup.Instance.Open(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CHECK_PROCESS_FAIL_TITLE").Text,
                                                                LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CHECK_PROCESS_FAIL").Text);
                }
                else
                {
                    ConfirmPopup.Instance.Open(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CHECK_PROCESS_SUCCESS_TITLE").Text,
                                                                string.Format(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_CHECK_PROCESS_SUCCESS").Text, value));
                    Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, Convert.ToUInt32(value));
                }
            }

            PopupManager.Instance.i_objLoadingIndicator.Close();
        }
        #endregion

        public void OnClick_Google()
        {
            // Toggles platform sign-in: a signed-in player is logged out, and anyone else starts a
            // login. The UI refresh after login runs whether or not the login succeeded.
            if (Social.localUser.authenticated == true)
            {
                GameCenterManager.Instance.PlatformLogout();
                UpdateUI();
            }
            else
            {
                GameCenterManager.Instance.PlatformLogin(delegate (bool isSuccess)
                {
                    UpdateUI();
                });
            }
        }

        public void OnClick_FacebookPage()
        {
            Application.OpenURL("https://www.facebook.com/examplegamespage");
        }

        public void OnClick_GDPR()
        {
            m_GDPR.Open(GDPR.OpenType.Option, delegate (ConfirmPopup.RESULT result)
            {
                // Declining consent from the options clears the agreement and reloads the game;
                // any other result leaves things unchanged.
                if (result == ConfirmPopup.RESULT.CANCEL)
                {
                    SharedData.Instance.isGDPRAgreed = false;
                    ReStart();
                }
            });
        }



        public void OnClick_Refund()
        {
            // Stops early when offline, before the billing indicator is opened.
            if (SharedData.Instance.isOnline == false)
            {
                ConfirmPopup.Instance.Open(string.Empty, LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NETWORK_CONNECT").Text);
                return;
            }

            PopupManager.Instance.i_objConnectBilling.Open();

            // The callback closes the indicator on both outcomes before the result message is
            // shown.
            BillingManager.Instance.RestoreTransaction(delegate (bool isSuccess)
            {
                string msg = string.Empty;
                if (isSuccess == true)
                {
                    msg = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_REFUND_SUCCESS").Text;
                }
                else
                {
                    msg = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_REFUND_FAIL").Text;
                }

                PopupManager.Instance.i_objConnectBilling.Close();
                ConfirmPopup.Instance.Open(string.Empty, msg);
            });


            
        }
    }
}

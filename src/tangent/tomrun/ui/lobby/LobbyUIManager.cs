/*
 * Drives the lobby canvas as a scene-wide singleton. Opening registers it with the back-button
 * stack, shows the canvas and resets the main view and tabs; closing pops it and hides the canvas.
 * Other scripts subscribe to the static show and hide events, which fire after the main panel is
 * toggled. The back button and menu buttons lead to popups: an exit confirmation that quits on OK,
 * a network notice or the more-games panel, and a store page launch on Android. A reward-video
 * button reads an item-and-count pair from config, shows it as the lobby ad badge, and grants that
 * item after a successful video.
 */
using UnityEngine;
using tangent.tomrun.ui.lobby.character_setting;
using tangent.tomrun.ui.lobby.additional_setting;
using tangent.tomrun.ui.popup;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using UnityEngine.UI;
using System;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.lobby
{
    public class LobbyUIManager : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        /// <summary>
        /// Set in Awake and cleared by DataClear, so it is null before Awake and after DataClear;
        /// the lobby main panel reaches the manager through it.
        /// </summary>
        public static LobbyUIManager Instance = null;

        public delegate void ON_LOBBY_MAIN_SHOW();
        /// <summary>
        /// Static, so subscribers outlive this object; DataClear drops them together with Instance.
        /// </summary>
        public static event ON_LOBBY_MAIN_SHOW Event_OnLobbyMainShow = null;

        public delegate void ON_LOBBY_MAIN_HIDE();
        public static event ON_LOBBY_MAIN_HIDE Event_OnLobbyMainHide = null;

        public GameObject i_cvsLobby;
        public GameObject i_objMain;
        public popup.Setting i_objSetting;
        public TabManager i_objRanking;
        public TabManager i_objCharacterSetting;
        public TabManager i_objStore;
    
        public Image i_imgAd;
        public Text i_txtAdCount;

        public Tangent_MoreGameManager m_moreGame;

        private const string configKey = "AdReward_Lobby";
        private string[] configValues;

        void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// After this call, OnLobbyMainShow and OnLobbyMainHide still toggle the panel but notify
        /// no one, and Instance stays null until the next Awake.
        /// </summary>
        public void DataClear()
        {
            Event_OnLobbyMainShow = null;
            Event_OnLobbyMainHide = null;

            Instance = null;
        }

        /// <summary>
        /// Resets the lobby to its main view: the main panel is shown, and the setting, character
        /// and store panels are closed at once through CloseForce, while the ranking panel is left
        /// as it is. The ad badge is then refreshed from config.
        /// </summary>
        public void Init()
        {
            i_objMain.SetActive(true);
            i_objSetting.CloseForce();
            i_objCharacterSetting.CloseForce();
            i_objStore.CloseForce();

            SetAdUI();
        }

        public void OnClick_StartGame()
        {
            UIManager.Instance.StartGame(false);
        }

        /// <summary>
        /// Pops this receiver from the back-button stack before hiding, so the back button no
        /// longer routes here; CloseLobbyUIForce on its own hides the canvas but leaves the stack
        /// entry in place.
        /// </summary>
        public void CloseLobbyUI()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseLobbyUIForce();
        }

        public void CloseLobbyUIForce()
        {
            this.i_cvsLobby.SetActive(false);
        }

        /// <summary>
        /// Asks before quitting. The popup passes the user's choice to OnClose_ConfirmExitPopup,
        /// and only an OK result exits the application.
        /// </summary>
        public void OnClick_BackButton()
        {
            ConfirmPopup.Instance.Open(
                LocalizationManager.Instance.GetPhrase("UI", "EXIT_TITLE").Text,
                LocalizationManager.Instance.GetPhrase("UI", "EXIT_ASK").Text,
                OnClose_ConfirmExitPopup,
                ConfirmPopup.BUTTON_TYPE.Exit,
                false,
                false);
        }

        public void OnClose_ConfirmExitPopup(ConfirmPopup.RESULT eResult)
        {
            if (eResult == ConfirmPopup.RESULT.OK)
            {
                Application.Quit();
            }
        }

        /// <summary>
        /// Counterpart of CloseLobbyUI: pushes this receiver, shows the canvas, then Init resets
        /// the panels, so each open starts from the main view.
        /// </summary>
        public void OpenLobbyUI()
        {
            BackButtonHandler.Instance.Push(this, false);
            this.i_cvsLobby.SetActive(true);
            Init();
        }

        /// <summary>
        /// The panel is toggled before the event fires, so subscribers already see the new active
        /// state; OnLobbyMainHide follows the same order.
        /// </summary>
        public void OnLobbyMainShow()
        {
            i_objMain.SetActive(true);
            if (Event_OnLobbyMainShow != null) Event_OnLobbyMainShow();
        }

        public void OnLobbyMainHide()
        {
            this.i_objMain.SetActive(false);
            if (Event_OnLobbyMainHide != null) Event_OnLobbyMainHide();
        }

        /// <summary>
        /// When offline, only a notice popup with no title and no callback is shown; the more-games
        /// panel opens only when SharedData reports online.
        /// </summary>
        public void OnClick_MoreGameOpen()
        {
            if (SharedData.Instance.isOnline == false)
            {
                ConfirmPopup.Instance.Open(
                    string.Empty,
                    LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NETWORK_CONNECT").Text,
                    null,
                    ConfirmPopup.BUTTON_TYPE.OK,
                    false,
                    false
                );
            }
            else
            {
                m_moreGame.Open();
            }
        }

        /// <summary>
        /// Opens the developer's store page. A view intent for the page URI is built first. If the
        /// store app's package info resolves, the intent is replaced by that app's launch intent,
        /// turned into a browsable view of the same URI, so the page opens inside the store app.
        /// Any Java exception along the way, including the one getApplicationInfo raises for a
        /// package that is not installed, is logged, and the same URL is opened through
        /// Application.OpenURL instead.
        /// </summary>
        public void OnClick_VelrovoCallshop()
        {
            try
            {
                AndroidJavaObject uriObject = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", "http://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
                AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW", uriObject);

                AndroidJavaObject packageManagerObject = AndroidUtil.Activity.Call<AndroidJavaObject>("getPackageManager");
                AndroidJavaObject appInfoObject = packageManagerObject.Call<AndroidJavaObject>("getApplicationInfo", "com.android.vending", 0);
                if (appInfoObject.Get<string>("packageName").Equals("com.android.vending"))
                {
                    intentObject = packageManagerObject.Call<AndroidJavaObject>("getLaunchIntentForPackage", "com.android.vending");
                    intentObject.Call<AndroidJavaObject>("setAction", "android.intent.action.VIEW");
                    intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.BROWSABLE");
                    intentObject.Call<AndroidJavaObject>("setData", uriObject);
                }

                AndroidUtil.Activity.Call("startActivity", intentObject);
            }
            catch (Exception e)
            {
                Debug.Log(e.ToString());
                Application.OpenURL("http://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
            }
        }

        /// <summary>
        /// The config value is split on ':' into an ITEM_PREDEFINED_ID member name, whose item icon
        /// fills the badge, and a count shown after an x; a value whose second part is 5 shows x5.
        /// Enum.Parse throws on an unknown name, and a value without ':' has no index 1.
        /// </summary>
        private void SetAdUI()
        {
            configValues = EtcConfigManager.Instance.GetString(configKey).Split(':');
            i_imgAd.sprite = ItemDataManager.Instance.GetById((ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), configValues[0])).IconSprite;
            i_txtAdCount.text = string.Format("x{0}", configValues[1]);
        }

        /// <summary>
        /// The config is read again inside the success callback, so the grant uses the value
        /// current at reward time rather than the one the badge showed. The count is parsed as a
        /// long, added to the inventory and shown in the reward popup. When isSuccess is false
        /// nothing is granted.
        /// </summary>
        public void OnClick_AdRewardVideo()
        {
            UIManager.Instance.ShowAdRewardVideo((isSuccess) => {
                if (isSuccess)
                {
                    configValues = EtcConfigManager.Instance.GetString(configKey).Split(':');
                    ITEM_PREDEFINED_ID id = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), configValues[0]);
                    long value = long.Parse(configValues[1]);
                    Inventory.Instance.AddItem(id, value);
                    PopupManager.Instance.i_objADRewardPopup.Open(id, value, null);
                }
            }, true);
        }
    }
}

/*
 * Runs the result screen shown after a run. Open pushes this screen onto the back-button stack and
 * starts a chain of popups, each popup's close callback opening the next: the mystery box, then
 * the weekly event reward, then the high-score popup when there is a new top score. Only after
 * that chain does the result panel appear and its score count-up start. The panel also offers an
 * ad-reward button, whose item and amount come from a colon-separated config value, and buttons
 * that close the screen and either start a new run or return to the lobby.
 */
using System;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.ui.lobby.character_setting;
using tangent.tomrun.ui.lobby.store;
using tangent.tomrun.ui.popup;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.game.result
{
    public class Result : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        #region 인스펙터 연결 변수
        public GameObject i_objResultUI;
        public ResultCharacterModel i_objResultCharacterModelUI;
        public Score i_objScore;
        public Ranking i_objRanking;
        public Image i_imgAd;
        public Text i_txtAdCount;
        public Text i_txtTitle;
        public Text i_txtADS;
        public Text i_txtPlay;
        #endregion

        #region 공개 메서드

        /// <summary>
        /// Pops this receiver from the back-button stack before hiding, so each Open's Push is
        /// matched; CloseForce alone hides without touching that stack.
        /// </summary>
        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();
        }

        public void CloseForce()
        {
            i_objResultCharacterModelUI.OnPreClose();
            i_objResultUI.SetActive(false);
        }

        #endregion

        #region 내부 메서드

        public void Open()
        {
            BackButtonHandler.Instance.Push(this);
            Open_MysteryBox();

            SetAdUI();

            i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "RESULT_TITLE").Text;
            i_txtPlay.text = LocalizationManager.Instance.GetPhrase("UI", "RESULT_PLAY").Text;
            SharedData.Instance.reviewGamePlayCount++;
        }

        void Open_MysteryBox()
        {
            PopupManager.Instance.i_objOpenMysteryBox.Open(OnClose_OpenMysteryBox);
        }

        public void OnClose_OpenMysteryBox()
        {
            // The weekly reward popup is opened whether or not the mission was completed; the
            // flag, week number and raise count are passed through to it.
            bool bCompleteWeeklyMission = GameDataManager.Instance.RunningData.IsCompleteWeeklyEvent;
            PopupManager.Instance.i_objWeeklyEventReward.Open(bCompleteWeeklyMission, GameDataManager.Instance.RunningData.WeeklyEventWeekNumber, GameDataManager.Instance.RunningData.WeeklyEventRaiseCount, OnClose_WeeklyEventReward);
        }

        public void OnClose_WeeklyEventReward()
        {
            // With no new top score the high-score popup is skipped and the chain goes straight to
            // the result panel.
            if (GameDataManager.Instance.NewTopScore)
            {
                PopupManager.Instance.i_objHighscore.Open(GameDataManager.Instance.ResultScore, OnClose_Highscore);
            }
            else
            {
                OnClose_Highscore();
            }
        }
        public void OnClose_Highscore()
        {
            Open_Result();
        }
        void Open_Result()
        {
            i_objResultUI.SetActive(true);
            i_objScore.Init();
        }
        #endregion

        #region 이벤트 핸들러
        public void OnClick_BackButton() { OnClick_Home(); }
        public void OnClick_Home()
        {
            Close();
            GameUIManager.Instance.ReturnToLobby();
        }
        /// <summary>
        /// These handlers close the result screen and return to the lobby before opening the
        /// passed-in lobby panel; the Store variant differs from Shop only by passing 1 to Open.
        /// </summary>
        public void OnClick_Me(CharacterSetting me)
        {
            Close();
            GameUIManager.Instance.ReturnToLobby();
            me.Open();
        }

        public void OnClick_Shop(Store store)
        {
            Close();
            GameUIManager.Instance.ReturnToLobby();
            store.Open();
        }

        public void OnClick_Store(Store store)
        {
            Close();
            GameUIManager.Instance.ReturnToLobby();
            store.Open(1);
        }

        public void OnClick_Play()
        {
            Close();
            UIManager.Instance.StartGame(true);
        }

        string[] configValues;
        const string configKey = "AdReward_Result";
        /// <summary>
        /// The config value is read as an item enum name and a count separated by a colon, e.g. a
        /// value NAME:5 shows the icon of NAME and the text x5; Enum.Parse throws on an unknown
        /// name, and indexing [1] throws when there is no colon.
        /// </summary>
        void SetAdUI()
        {
            configValues = EtcConfigManager.Instance.GetString(configKey).Split(':');
            i_imgAd.sprite = ItemDataManager.Instance.GetById((ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), configValues[0])).IconSprite;
            i_txtAdCount.text = string.Format("x{0}", configValues[1]);
            i_txtADS.text = LocalizationManager.Instance.GetPhrase("UI", "RESULT_ADS_TEXT").Text;
        }

        public void OnClick_AdRewardVideo()
        {
            UIManager.Instance.ShowAdRewardVideo((isSuccess) =>
            {
                // Nothing is granted or shown when the ad reports failure.
                if (isSuccess)
                {
                    // The config is read again at reward time rather than reusing the values
                    // cached by SetAdUI, so the granted item follows the config as it stands when
                    // the ad succeeds.
                    configValues = EtcConfigManager.Instance.GetString(configKey).Split(':');
                    ITEM_PREDEFINED_ID itemId = (ITEM_PREDEFINED_ID)Enum.Parse(typeof(ITEM_PREDEFINED_ID), configValues[0]);
                    Inventory.Instance.AddItem(itemId, long.Parse(configValues[1]));

                    PopupManager.Instance.i_objADRewardPopup.Open(itemId, long.Parse(configValues[1]));
                }
            }, false);
        }
        #endregion
    }
}

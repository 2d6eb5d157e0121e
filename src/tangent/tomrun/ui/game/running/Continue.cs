/*
 * Offers a continue after Tom dies: it shows the PEANUT balance and cost, and a clock fills over
 * the configured continue time. If the time runs out, the panel closes with false. Back and blank
 * clicks close it with false after a short inhibit window, and Save Me closes it with true or
 * explains the shortage. Watching a rewarded ad freezes the clock, grants the configured item and
 * refreshes the panel. The callback given to Init is called once on close and then cleared.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using System.Collections;
using tangent.tomrun.data;
using tangent.tomrun.ui.popup;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.game.running
{
    public class Continue : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        /// <summary>
        /// Receives true only when Save Me is pressed with enough PEANUT.
        /// </summary>
        public delegate void ONCLOSE(bool bContinue);

        #region AspectRatio
        public Image i_imgClock;

        public RectTransform i_rtfmRemainKey;
        public Text i_txtRemainKey;

        public RectTransform i_rtfmCost;
        public Text i_txtCost;

        public Button i_btnContinue;

        public Text i_txtSaveMe;

        public Image i_imgAd;
        public Text i_txtAdCount;
        public Text i_txtAdInfo;
        #endregion

        ONCLOSE m_fnOnClose;

        /// <summary>
        /// Lets Init skip a second Open, so the panel is not pushed onto the back-button stack
        /// twice.
        /// </summary>
        bool m_bOpened;
        float m_fInhibitBackButtonTime;
        float m_fOpenTime;

        bool isRemainDia;
        long m_lShortageDia;

        /// <summary>
        /// Set from OnApplicationPause; freezes the clock while the app is backgrounded during a
        /// death.
        /// </summary>
        bool isPause = false;

        #region AD
        private const string configKeyADContinue = "AdReward_Countinue";
        /// <summary>
        /// The config value has the form itemEnumName:count; index 0 is parsed as
        /// ITEM_PREDEFINED_ID and index 1 is the amount.
        /// </summary>
        private string[] configValues;

        bool m_bViewAD = false;
        #endregion

        private void Awake()
        {
            // Open sets m_bOpened before activating the object, so when the object's first
            // activation comes from Open, this Awake leaves the panel shown.
            if (!m_bOpened) {
                gameObject.SetActive(false);
            }
        }

        private void Open()
        {
            m_bOpened = true;

            gameObject.SetActive(true);
            BackButtonHandler.Instance.Push(this);

            m_fOpenTime = Time.time;
        }

        private void Close(bool bContinue = false)
        {
            m_bOpened = false;

            // The panel leaves the stack before it hides, and the callback is cleared after it
            // runs, so it cannot fire twice.
            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);

            if (m_fnOnClose != null) {
                m_fnOnClose(bContinue);
                m_fnOnClose = null;
            }
        }

        public void OnClick_BackButton()
        {
            OnClick_Blank();
        }

        public void OnClick_Blank()
        {
            // For example, with the panel opened at time 10.0 and an inhibit of 0.5, a click at
            // 10.3 is ignored and a click at 10.6 closes it.
            if (Time.time - m_fOpenTime < m_fInhibitBackButtonTime) {
                return;
            }

            Close(false);
        }

        public void OnClick_SaveMe()
        {
            if (isRemainDia)
            {
                Close(true);
            } else
            {
                // The clock stops while the shortage popup is up. Cancel rebuilds the panel with
                // fresh counts and restarts the clock from zero. OK opens the store and leaves the
                // clock stopped.
                StopCoroutine("PlayClock");

                ConfirmPopup.Instance.Open(
                    LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NOT_ENOUGH_DIA_TITLE").Text,
                    string.Format(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NOT_ENOUGH_DIA").Text, m_lShortageDia),
                    delegate (ConfirmPopup.RESULT result)
                    {
                        if (result == ConfirmPopup.RESULT.OK)
                        {
                            PopupManager.Instance.i_objStorePopup.Open();
                        } else
                        {
                            long remainDia = Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT);
                            long lKeyForContinue = GameDataManager.Instance.RunningData.KeyForContinue;

                            GameUIManager.Instance.i_objContinue.Reset(remainDia, lKeyForContinue, 0.5f);
                        }
                        return;
                    },
                    ConfirmPopup.BUTTON_TYPE.CANCEL_OK
                    );
            }
        }

        /// <summary>
        /// Unlike Init, this keeps the existing callback and does not open or push the panel; it
        /// only refreshes the values and restarts the clock.
        /// </summary>
        public void Reset(long lRemainKey, long lKeyForContinue, float fInhibitBackButtonTime = 0.5f)
        {
            m_fInhibitBackButtonTime = fInhibitBackButtonTime;

            isRemainDia = lRemainKey >= lKeyForContinue;
            if (!isRemainDia)
            {
                // For example, a balance of 3 against a cost of 5 gives a shortage of 2, which the
                // popup message shows.
                m_lShortageDia = lKeyForContinue - lRemainKey;
                print("shortage " + m_lShortageDia);
            }

            i_btnContinue.interactable = true;

            SetRemainKey(lRemainKey);
            SetCost(lKeyForContinue);
            StartClock();

            SetAdUI();
        }


        public void Init(ONCLOSE fnOnClose, long lRemainKey, long lKeyForContinue, float fInhibitBackButtonTime = 0.5f)
        {
            m_fnOnClose = fnOnClose;
            m_fInhibitBackButtonTime = fInhibitBackButtonTime;

            isRemainDia = lRemainKey >= lKeyForContinue;
            if (!isRemainDia)
            {
                m_lShortageDia = lKeyForContinue - lRemainKey;
            }

            i_btnContinue.interactable = true;

            if (!m_bOpened) {
                Open();
            }

            SetRemainKey(lRemainKey);
            SetCost(lKeyForContinue);
            StartClock();

            SetAdUI();
        }

        private void SetRemainKey(long lRemainKey)
        {
            AdjustTextUIWidth(i_rtfmRemainKey, 160, 26, lRemainKey);
            i_txtRemainKey.text = lRemainKey.ToString();

            i_txtSaveMe.text = LocalizationManager.Instance.GetPhrase("UI", "CONTINUE_TEXT").Text;
        }

        private void AdjustTextUIWidth(RectTransform rtfmTarget, float fDefault, float fPerDigit, long lValue)
        {
            // The extra width per digit uses the floor of log10: values 1 to 9 add nothing, and
            // 150 adds two digits, so the remaining-key box becomes 160 + 2×26 = 212. Values below
            // 1 count as no extra digits.
            int nDigits = ((lValue >= 1) ? (int)System.Math.Log10(lValue) : 0);
            float fWidth = fDefault + fPerDigit * nDigits;
            float fHeight = rtfmTarget.rect.height;

            rtfmTarget.sizeDelta = new Vector2(fWidth, fHeight);
        }

        private void SetCost(long lKey)
        {
            AdjustTextUIWidth(i_rtfmCost, 50, 38, lKey);
            i_txtCost.text = "x" + lKey.ToString();
        }

        private void StartClock()
        {
            i_imgClock.fillAmount = 0;
            // Started by name so the string-based StopCoroutine in OnClick_SaveMe can stop it; a
            // clock still running from an earlier Init or Reset is stopped first.
            StopCoroutine("PlayClock");
            StartCoroutine("PlayClock");
        }

        private IEnumerator PlayClock()
        {
            // The first frame is skipped before any time is counted.
            yield return null;

            float fContinueTime = TomInGameConfig.config.continueTime;
            float fProgressTime = 0f;
            while (fProgressTime < fContinueTime) {

                if(m_bViewAD)
                {
                    // Progress resets to zero every frame during an ad, so after the ad the player
                    // gets the full continue time again.
                    fProgressTime = 0f;
                    yield return null;
                } else if (isPause)
                {
                    yield return null;
                } else
                {
                    yield return null;
                    // Unscaled time keeps the clock running even when the game's time scale is
                    // zero.
                    fProgressTime += Time.unscaledDeltaTime;
                    i_imgClock.fillAmount = fProgressTime / fContinueTime;
                }
            }

            // A timeout declines the continue, which leads GameUIManager to the result screen.
            Close(false);

            yield return null;
        }

        #region Ads
        private void SetAdUI()
        {
            configValues = EtcConfigManager.Instance.GetString(configKeyADContinue).Split(':');

            i_imgAd.sprite = ItemDataManager.Instance.GetById((ITEM_PREDEFINED_ID)System.Enum.Parse(typeof(ITEM_PREDEFINED_ID), configValues[0])).IconSprite;
            i_txtAdCount.text = string.Format("x{0}", configValues[1]);
            i_txtAdInfo.text = LocalizationManager.Instance.GetPhrase("UI", "RESULT_ADS_TEXT").Text;
        }

        public void OnClick_AdRewardVideo()
        {
            // The flag holds the clock at zero until the reward popup closes or the ad fails.
            m_bViewAD = true;

            UIManager.Instance.ShowAdRewardVideo((bool isSuccess) => {
                if (isSuccess)
                {
                    configValues = EtcConfigManager.Instance.GetString(configKeyADContinue).Split(':');
                    ITEM_PREDEFINED_ID id = (ITEM_PREDEFINED_ID)System.Enum.Parse(typeof(ITEM_PREDEFINED_ID), configValues[0]);

                    // The configured item and amount are added to the inventory before the reward
                    // popup opens.
                    Inventory.Instance.AddItem(id, long.Parse(configValues[1]));

                    PopupManager.Instance.i_objADRewardPopup.Open(id, long.Parse(configValues[1]), () => {
                        // The clock resumes only after the reward popup closes, not when the ad
                        // ends, with the panel showing the rewarded balance.
                        m_bViewAD = false;
                        StopCoroutine("PlayClock");
                        Reset(Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT), GameDataManager.Instance.RunningData.KeyForContinue, m_fInhibitBackButtonTime);
                    });

                } else
                {
                    // On failure, the clock resumes from zero, because progress was held at zero
                    // during the ad.
                    m_bViewAD = false;
                }
            }, true);

        }

        #endregion

        public void OnApplicationPause(bool _isPause)
        {
            // Only a pause during the DEAD state freezes the clock; any other call, including
            // resuming, clears the freeze.
            if (_isPause &&
                GameDataManager.Instance.RunningData != null &&
                (GameDataManager.Instance.RunningData.CurrentState == RunningData.State.DEAD))
            {
                isPause = true;
            } else
            {
                isPause = false;
            }
        }
    }
}

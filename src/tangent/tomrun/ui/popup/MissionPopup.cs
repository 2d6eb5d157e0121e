/*
 * Shows the current mission set's number and its two reward values, read from MissionManager each
 * time the popup opens. Open pushes the popup onto the back-button stack before showing it. Close
 * pops it and then hides it through CloseForce. CloseForce only hides the popup and leaves any
 * back-button entry in place.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.gamelib.localization;

namespace tangent.tomrun.ui.popup
{
    public class MissionPopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtMissionSetNumber;
        public Text i_txtRewardMultiplier;
        public Text i_txtRewardKeyCount;

        private bool m_bOpened = false;

        void Awake()
        {
            if (!m_bOpened)
            {
                gameObject.SetActive(false);
            }
        }

        public void Open()
        {
            BackButtonHandler.Instance.Push(this);
            m_bOpened = true;
            gameObject.SetActive(true);

            // Refreshed on every Open, so values that changed since the last showing are picked
            // up.
            UpdateUI();
        }

        public void Close()
        {
            // Popped before hiding, so the back-button stack no longer points at this popup once
            // it is inactive.
            BackButtonHandler.Instance.Pop(this);
            CloseForce();
        }

        public void CloseForce()
        {
            m_bOpened = false;
            gameObject.SetActive(false);
        }

        #region backbutton
        public void OnClick_BackButton()
        {
            Close();
        }
        #endregion backbutton
        #region button
        public void OnClick_Close()
        {
            Close();
        }

        #endregion button

        private void UpdateUI()
        {
            int currentMissionSetNumber = MissionManager.Instance.CurrentMissionSetNumber;
            // The localized phrase is a format string whose {0} receives the set number.
            string stringFormat = LocalizationManager.Instance.GetPhrase("UI", "MISSION_SET_NUMBER").Text;
            i_txtMissionSetNumber.text = string.Format(stringFormat, currentMissionSetNumber);

            MissionSet currentMissionSet = MissionManager.Instance.CurrentMissionSet;
            // RewardResultCount fills the multiplier text and RewardKeyCount the key text, both as
            // plain integers.
            i_txtRewardMultiplier.text = currentMissionSet.RewardResultCount.ToString();
            i_txtRewardKeyCount.text = currentMissionSet.RewardKeyCount.ToString();
        }
    }
}

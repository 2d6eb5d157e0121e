/*
 * Shows a privacy-consent popup with two layouts: a consent screen and a quit-confirmation screen.
 * Open registers the popup with the back-button stack, stores the open mode and callback, and
 * draws the consent layout. The agree, disagree and quit handlers either write the choice to
 * SharedData's isGDPRAgreed flag and close, or switch between the two layouts. Close reports OK or
 * CANCEL from that stored flag, not from which button was pressed. In Option mode, disagreeing
 * without closing leads to the quit screen. There, Yes records disagreement and No returns to the
 * consent layout.
 */
using UnityEngine;
using UnityEngine.UI;


namespace tangent.tomrun.ui.popup
{
    public class GDPR : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        #region Define
        /// <summary>
        /// Tile shows the title button set and makes disagreement final at once; Option shows the
        /// option button set and sends disagreement through the quit confirmation first.
        /// </summary>
        public enum OpenType
        {
            Tile,
            Option
        }

        public delegate void ON_CLOSE_GDPRPOPUP(ConfirmPopup.RESULT result);
        #endregion Define

        private const string gdprTitleText = "Privacy Policy(GDPR)";
        private const string quitTitleText = "NOTICE";
        private const string gdprContentText = "Your agreement is required about service terms and privacy policy to use this app.";
        private const string quitContentText = "The game won't able to use any longer, will you proceed it?";

        #region editor
        public Text i_txtTitle;
        public Text i_txtContent;
        public GameObject i_objTitleButton;
        public GameObject i_objOptionButton;
        public GameObject i_objCloseButton;
        public GameObject i_objQuitButton;
        #endregion editor

        /// <summary>
        /// Runs on every Close, including back-button closes; may be null.
        /// </summary>
        private ON_CLOSE_GDPRPOPUP m_fnOnClosePopup;
        private OpenType m_openType;

        public void Open(OpenType _openType, ON_CLOSE_GDPRPOPUP _fnOnClosePopup = null)
        {
            // Pushed before activation and popped in Close, so each Open must be matched by one
            // Close.
            BackButtonHandler.Instance.Push(this);
            gameObject.SetActive(true);
            m_openType = _openType;
            m_fnOnClosePopup = _fnOnClosePopup;

            SetGDPR_UI();
        }

        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);

            // Because the result comes from the shared flag, closing by back button after an
            // earlier agreement still reports OK.
            if (m_fnOnClosePopup != null)
                m_fnOnClosePopup(SharedData.Instance.isGDPRAgreed ? ConfirmPopup.RESULT.OK : ConfirmPopup.RESULT.CANCEL);
        }

        #region backbutton
        /// <summary>
        /// Closes without writing the flag, so the callback receives whatever value was already
        /// stored.
        /// </summary>
        public void OnClick_BackButton()
        {
            Close();
        }
        #endregion backbutton

        #region button
        public void OnClick_LearnMore()
        {
            string strUrl = "http://gdprinfo.example:33364/GdprServer/aosdesc.html";
            Application.OpenURL(strUrl);
        }

        public void OnClick_Agree()
        {
            SetGDPRAgree(true);
            Close();
        }

        public void OnClick_Disagree(bool isClose)
        {
            // isClose only matters in Option mode; in Tile mode the argument is ignored and
            // disagreement is always recorded.
            switch (m_openType)
            {
                case OpenType.Option:
                    if (isClose)
                        Close();
                    else
                        SetQuit_UI();
                    break;
                case OpenType.Tile:
                    SetGDPRAgree(false);
                    Close();
                    break;
            }
        }

        public void OnClick_Quit_Yes()
        {
            SetGDPRAgree(false);
            Close();
        }

        /// <summary>
        /// Leaves the flag untouched; m_openType is still Option here, so the option buttons come
        /// back.
        /// </summary>
        public void OnClick_Quit_No()
        {
            SetGDPR_UI();
        }
        #endregion button

        /// <summary>
        /// Both layouts set all four button objects, so either call fully overrides the state the
        /// other left.
        /// </summary>
        private void SetGDPR_UI()
        {
            i_objCloseButton.SetActive(true);
            i_objQuitButton.SetActive(false);
            i_objTitleButton.SetActive(m_openType == OpenType.Tile);
            i_objOptionButton.SetActive(m_openType == OpenType.Option);

            i_txtTitle.text = gdprTitleText;
            i_txtContent.text = gdprContentText;
            i_txtContent.alignment = TextAnchor.UpperLeft;
        }

        private void SetQuit_UI()
        {
            i_objCloseButton.SetActive(false);
            i_objQuitButton.SetActive(true);
            i_objTitleButton.SetActive(false);
            i_objOptionButton.SetActive(false);

            i_txtTitle.text = quitTitleText;
            i_txtContent.text = quitContentText;
            i_txtContent.alignment = TextAnchor.MiddleCenter;
        }

        private void SetGDPRAgree(bool isAgree)
        {
            SharedData.Instance.isGDPRAgreed = isAgree;
        }
    }
}

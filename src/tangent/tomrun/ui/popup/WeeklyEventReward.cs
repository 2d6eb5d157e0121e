using UnityEngine;
using UnityEngine.UI;


namespace tangent.tomrun.ui.popup
{
    /// <summary>
    /// Weekly event cake result; a claimed reward shows the big cake and mutes all audio until OK
    /// is pressed.
    /// </summary>
    public class WeeklyEventReward : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public delegate void ON_CLOSE_POPUP();

        public GameObject i_objSmallCakeAni;
        public GameObject i_objBigCakeAni;

        public GameObject i_objSmallCake;
        public GameObject i_objBigCake;
        public Text i_txtTitle;

        private int m_nCakeCount = 0;
        private bool m_bGetReward = false;

        private bool m_bOpened;
        private ON_CLOSE_POPUP m_fnOnClosePopup;

        private EVENT_DEFINE.WeeklyEvent_Type m_eventType = EVENT_DEFINE.WeeklyEvent_Type.EASTER;

        void Awake()
        {
            if (!m_bOpened)
                this.gameObject.SetActive(false);
        }

        public void Open(EVENT_DEFINE.WeeklyEvent_Type eventType, bool isGetReward, int cakeCount, ON_CLOSE_POPUP fnOnClosePopup = null)
        {
            BackButtonHandler.Instance.Push(this);
            m_bOpened = true;
            this.gameObject.SetActive(true);
            m_fnOnClosePopup = fnOnClosePopup;

            m_eventType = eventType;
            m_bGetReward = isGetReward;
            m_nCakeCount = cakeCount;

            PlayAni();
        }

        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();

            if (m_fnOnClosePopup != null)
                m_fnOnClosePopup();
        }

        public void CloseForce()
        {
            m_bOpened = false;
            this.gameObject.SetActive(false);
        }

        #region backbutton
        public void OnClick_BackButton()
        {
            Close();
        }
        #endregion backbutton

        #region button
        public void OnClick_Ok()
        {
            // Restores the volume muted in PlayAni. The back key skips this line, so closing that
            // way leaves audio muted.
            AudioListener.volume = Data.SharedData.Instance.SoundEffectVolume;
            Close();
        }

        #endregion button

        private void PlayAni()
        {
            if (m_bGetReward)
            {
                // Mutes audio globally while the big-cake animation plays.
                AudioListener.volume = 0f;
                i_objBigCakeAni.SetActive(true);
                i_objBigCake.SetActive(true);
                i_objSmallCakeAni.SetActive(false);
                i_objSmallCake.SetActive(false);
            }
            else
            {
                i_objBigCakeAni.SetActive(false);
                i_objBigCake.SetActive(false);
                i_objSmallCakeAni.SetActive(true);
                i_objSmallCake.SetActive(true);
            }

            // Bonus percent from the cake count, truncated to an integer.
            string multiText = (int)(MultiplayManager.CAKE_EVENT_REWARD_MULTIPLY * m_nCakeCount) + "%";
            string translateText = null;

            // Only these four event types get a title text; another type leaves the format string
            // null.
            if (m_eventType == EVENT_DEFINE.WeeklyEvent_Type.EASTER) {
                translateText = UI.Text.PopupWeeklyEventReward.Title01;
            } else if (m_eventType == EVENT_DEFINE.WeeklyEvent_Type.THANKSGIVING) {
                translateText = UI.Text.PopupWeeklyEventReward.Title02;
            } else if (m_eventType == EVENT_DEFINE.WeeklyEvent_Type.OKTOBER_FEAST) {
                translateText = UI.Text.PopupWeeklyEventReward.Title03;
            } else if (m_eventType == EVENT_DEFINE.WeeklyEvent_Type.INDEPENCE) {
                translateText = UI.Text.PopupWeeklyEventReward.Title04;
            }
            
            i_txtTitle.text = string.Format(translateText, Util.GetEventName(m_eventType), multiText);
        }
    }
}

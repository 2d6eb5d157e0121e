/*
 * A shop popup that lists event products and then regular game-cash products under one holder.
 * While open it sits on the back-button stack. On every close it resets the in-game continue
 * widget with the current PEANUT count. The list is built in Awake and rebuilt whenever the static
 * OnResetData delegate fires while the popup is open, because Open subscribes SetData and Close
 * removes it.
 */
using UnityEngine;
using tangent.tomrun.input;
using tangent.tomrun.ui.lobby.store;
using tangent.gamelib.localization;
using tangent.gamelib;

namespace tangent.tomrun.ui.popup
{
    public class StorePopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public delegate void ON_RESET_DATA();

        public Transform i_tfmItemHolder;
        public EventProductList i_objEventProductList;
        public RegularProductList i_objRegularProductList;
        public GameObject i_objRefund;

        private bool m_bInit = false;
        private bool m_bOpen = false;

        public bool IsOpen
        {
            get { return m_bOpen; }
        }

        void Awake()
        {
            if (!m_bInit)
            {
                SetData();
                m_bInit = true;

                // The refund object is shown only when the localization language equals the name
                // of SystemLanguage.Korean.
                if (string.Compare(LocalizationManager.Instance.Language, SystemLanguage.Korean.ToString()) == 0)
                {
                    i_objRefund.SetActive(true);
                }
                else
                {
                    i_objRefund.SetActive(false);
                }
            }
        }

        void OnDestroy()
        {
            // Removes SetData so the static delegate no longer calls into a destroyed popup.
            OnResetData -= SetData;
        }

        private void SetData()
        {
            // Children are removed first so a rebuild does not duplicate items; event products are
            // always added before regular ones.
            GameObjectTool.RemoveAllChild(i_tfmItemHolder);
            CreateEventProductList();
            CreateRegularProductList();
        }

        private void CreateEventProductList()
        {
            i_objEventProductList.SetData(i_tfmItemHolder);
        }

        private void CreateRegularProductList()
        {
            string strTitle = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_STORE").Text;
            i_objRegularProductList.SetData(i_tfmItemHolder, item.ITEM_CATEGORY_TYPE.GAME_CASH, strTitle);
        }

        public void Open()
        {
            BackButtonHandler.Instance.Push(this);
            OnResetData += SetData;
            m_bOpen = true;
            gameObject.SetActive(true);
        }

        public void Close()
        {
            // Pops the entry pushed by Open. CloseForce alone skips the pop and the
            // unsubscription, and only hides the popup and resets the continue UI.
            BackButtonHandler.Instance.Pop(this);
            OnResetData -= SetData;
            CloseForce();
        }

        public void CloseForce()
        {
            m_bOpen = false;
            gameObject.SetActive(false);

            long nCount = tangent.tomrun.item.Inventory.Instance.GetItemCount(tangent.tomrun.item.ITEM_PREDEFINED_ID.PEANUT);
            long nKeyForContinue = data.GameDataManager.Instance.RunningData.KeyForContinue;
            // Passes the current PEANUT count and the running key cost for a continue, with 0.5f
            // as the third argument.
            tangent.tomrun.ui.game.GameUIManager.Instance.i_objContinue.Reset(nCount, nKeyForContinue, 0.5f);
        }

        public void OnClick_BackButton()
        {
            Close();
        }

        public void OnClick_Close()
        {
            Close();
        }

        /// <summary>
        /// Static, so any caller can request a rebuild of whichever popup is currently open; it is
        /// null when nothing is subscribed.
        /// </summary>
        public static ON_RESET_DATA OnResetData = null;
    }
}

using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.ui.lobby.store;
using tangent.tomrun.item;
using tangent.gamelib;


namespace tangent.tomrun.ui.popup
{
    /// <summary>
    /// Shows an in-run store popup that builds its product list only on the first Open after Awake.
    /// That build clears i_tfmItemHolder and lets RunningProductList fill it; later opens reuse the
    /// entries built then. Close pops the back-button entry and hides the popup, while CloseForce
    /// only hides it.
    /// </summary>
    public class RunningStore : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public Transform i_tfmItemHolder;

        public RunningProductList i_objRunningProductList;

        private bool m_bInit;
        private bool m_bOpened;

        void Awake()
        {
            // Resetting here means a freshly awoken instance rebuilds its list on the next Open.
            m_bInit = false;

            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open()
        {
            BackButtonHandler.Instance.Push(this);
            m_bOpened = true;
            gameObject.SetActive(true);

            // Guard against adding a duplicate set of entries each time the store reopens.
            if (m_bInit == false)
            {
                SetData();
                m_bInit = true;
            }
        }

        public void Close()
        {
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

        private void SetData()
        {
            // Cleared first because RunningProductList only appends.
            GameObjectTool.RemoveAllChild(i_tfmItemHolder);

            CreateRunningProductList();
        }

        private void CreateRunningProductList()
        {
            i_objRunningProductList.SetData(i_tfmItemHolder);
        }
    }
}

/*
 * Shows a ranking reward popup with a rank, a reward icon and count, and the current character
 * model holding a trophy. Open activates the object, pushes it onto the back-button stack, fills
 * the texts and attaches the model. A tap or the back button closes it: Close releases the model,
 * dispatches the end of UI model use, then runs the callback once and clears it.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.resource;


namespace tangent.tomrun.ui.popup
{
    public class RankingRewardAni : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public delegate void ONCLOSE();

        public GameObject ObjTrophy;
        private GameObject m_characterModel;
        public Transform i_tfmTom;
        public Text i_txtRank;
        public Image i_imgRewardIcon;
        public Text i_txtRewardCount;

        private ONCLOSE m_fnOnClose;
        private bool m_bOpened;
        private bool m_bIgnoreTap;

        void Awake()
        {
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open(int nRank = 99, int nRewardItemID = 2, int nRewardItemCount = 9999, ONCLOSE fnOnClose = null)
        {
            m_fnOnClose = fnOnClose;
            m_bOpened = true;
            gameObject.SetActive(true);
            BackButtonHandler.Instance.Push(this);

            Init(nRank, nRewardItemID, nRewardItemCount);

            AttachTom();
        }

        private void Close()
        {
            m_bOpened = false;
            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);

            DetachTom();

            if (m_fnOnClose != null)
            {
                m_fnOnClose();
                m_fnOnClose = null;
            }
        }

        #region Backbutton
        public void OnClick_BackButton()
        {
            OnClick_Tap();
        }
        #endregion Backbutton
        #region Button
        public void OnClick_Tap()
        {
            if (m_bIgnoreTap)
                return;

            Close();
        }
        #endregion Button

        private void Init(int nRank, int nRewardItemID, int nRewardItemCount)
        {
            i_txtRank.text = nRank.ToString();
            i_imgRewardIcon.sprite = ItemDataManager.Instance.GetById(nRewardItemID).IconSprite;
            i_txtRewardCount.text = nRewardItemCount.ToString();
        }

        private void AttachTom()
        {
            // Start event dispatched before acquiring the model and matched by the end event in
            // DetachTom.
            ResourceManager.Instance.DispatchUIStartUsingCharacterModelsEvent();
            m_characterModel = ResourceManager.Instance.AcquireUICharacterModel(this, MyInfo.Instance.CurrentCharacterID, MyInfo.Instance.CurrentCostumeID);
            m_characterModel.transform.SetParent(i_tfmTom, false);
            m_characterModel.SetActive(true);

            // Searches the whole model hierarchy, including inactive objects, for the attachment
            // point the trophy goes under.
            GameObject parent = Util.FindChildIncludingDeactivated(m_characterModel.transform, "Dummy_trophy").gameObject;
            GameObject foundChild = null;
            // When no "trophy" child exists, Find returns null and reading gameObject throws; the
            // empty catch leaves foundChild null so one is created below.
            try {
                foundChild = parent.transform.Find("trophy").gameObject;
            } catch {
            }
            
            // Creating only when missing keeps a model that already carries a trophy from getting
            // a second one.
            if(foundChild == null) {
                foundChild = Instantiate(ObjTrophy, new Vector3(0f, 0f, 0f), Quaternion.identity);
                foundChild.name = ObjTrophy.name;
                foundChild.transform.parent = parent.transform;
                // Assigning transform.parent keeps the world pose, so the local values are reset
                // afterwards to sit the trophy at the attachment point at 0.7 scale.
                foundChild.transform.localRotation = Quaternion.identity;
                foundChild.transform.localPosition = new Vector3(0f, 0f, 0f);
                foundChild.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }

            m_characterModel.GetComponent<Animator>().Play("tom_ranking_ready");
        }

        private void DetachTom()
        {
            if (m_characterModel != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_characterModel);
                m_characterModel = null;
            }

            ResourceManager.Instance.DispatchUIEndUsingCharacterModelsEvent();
        }
    }
}

/*
 * Shows a full-screen reveal when a costume or wing is newly obtained: it loads the model into a
 * container, shows its name, and closes on the next click or back press once a one-second hold has
 * passed. Event subscriptions are made only by RegisterEvent and removed in OnDestroy. Models are
 * acquired from ResourceManager with this object as owner, and released before a replacement is
 * acquired and again on close.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.tomrun.item;
using tangent.tomrun.data;
using tangent.tomrun.resource;

namespace tangent.tomrun.ui.popup
{
    public class CurtainCall : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public Text i_txtUnlock;
        public GameObject i_objCostume;
        public Text i_txtName;
        public GameObject i_objWing;

        /// <summary>
        /// False from opening until HoldTouchInteraction finishes, so Close does nothing during the
        /// first second.
        /// </summary>
        private bool m_bActivateTouch = false;
        private int m_nCharacterID;
        private int m_nCostumeID;
        private GameObject m_objCharacterModel;
        private int m_nWingID;
        private GameObject m_objWingModel;

        /// <summary>
        /// Must be called before any unlock can open this popup; each call adds the handlers again.
        /// </summary>
        public void RegisterEvent()
        {
            CharacterInventory.Event_OnObtainCostume += OnObtainCostume;
            VehicleInventory.Event_OnObtainWing += OnObtainWing;
        }

        private void OnDestroy()
        {
            CharacterInventory.Event_OnObtainCostume -= OnObtainCostume;
            VehicleInventory.Event_OnObtainWing -= OnObtainWing;
        }


        /// <summary>
        /// A re-added costume (bReadd true) does not show the popup; only a first obtain does.
        /// </summary>
        private void OnObtainCostume(int nCharacterID, int nCostumeID, bool bReadd)
        {
            if (bReadd == true)
            {
                return;
            }    

            this.m_nCharacterID = nCharacterID;
            this.m_nCostumeID = nCostumeID;
            this.OpenCostume();
        }

        private void OnObtainWing(int nWingID, bool bReadd)
        {
            if (bReadd == true)
            {
                return;
            }

            this.m_nWingID = nWingID;
            this.OpenWing();
        }

        /// <summary>
        /// Activates the popup and registers it for the back button before loading the model, and
        /// disables touch so no click or back press closes it during its first second.
        /// </summary>
        private void OpenCostume()
        {
            this.gameObject.SetActive(true);
            BackButtonHandler.Instance.Push(this);
            this.DisableTouch();

            this.i_txtUnlock.enabled = true;
            this.i_txtUnlock.text = LocalizationManager.Instance.GetPhrase("UI", "CURTAINCALL_UNLOCK_COSTUME").Text;

            string strCostumeID = CostumeDataManager.CostumeIDString(m_nCharacterID, m_nCostumeID);
            string strName = CostumeNameManager.Instance.GetNameByID(strCostumeID);
            this.i_txtName.text = strName;

            // Any model still held from an earlier open is released before the new one is
            // acquired, so only one character model is held at a time.
            if (m_objCharacterModel != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_objCharacterModel);
            }
            m_objCharacterModel = ResourceManager.Instance.AcquireUICharacterModel(this, this.m_nCharacterID, this.m_nCostumeID);
            if (m_objCharacterModel != null && i_objCostume != null)
            {
                this.InitCharacterModel(m_objCharacterModel, i_objCostume);
            }

            StartCharacterAnimation();

            StartCoroutine(HoldTouchInteraction(1f));
        }

        private void OpenWing()
        {
            this.gameObject.SetActive(true);
            BackButtonHandler.Instance.Push(this);
            this.DisableTouch();

            string strWingID = VehicleDataManager.VehicleIDString(m_nWingID);
            string strName = VehicleDataManager.Instance.GetVehicleData(m_nWingID).DisplayString;
            this.i_txtName.text = strName;

            // Wings show no unlock line, only the name.
            this.i_txtUnlock.enabled = false;

            if (m_objWingModel != null)
            {
                ResourceManager.Instance.ReleaseVehicleModel(this, m_objWingModel);
            }
            m_objWingModel = ResourceManager.Instance.AcquireUIVehicleModel(this, this.m_nWingID, 0);
            if (m_objWingModel != null)
            {
                this.InitWingModel(m_objWingModel, this.i_objWing);
            }

            StartCoroutine(HoldTouchInteraction(1f));
        }

        IEnumerator HoldTouchInteraction(float sec)
        {
            // Waits in scaled time, so Time.timeScale affects how long the hold lasts.
            yield return new WaitForSeconds(sec);
            EnableTouch();
        }

        private void Close()
        {
            // Ignores close requests from both clicks and the back button until touch is enabled.
            if (!m_bActivateTouch)
            {
                return;
            }

            if (m_objCharacterModel != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_objCharacterModel);
                // Cleared so that the next open does not release it a second time.
                m_objCharacterModel = null;
            }

            if (m_objWingModel != null)
            {
                ResourceManager.Instance.ReleaseVehicleModel(this, m_objWingModel);
                m_objWingModel = null;
            }

            // Pops the entry that OpenCostume or OpenWing pushed onto the back-button stack, then
            // hides the popup.
            BackButtonHandler.Instance.Pop(this);
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// SetParent with false keeps the model's local position, rotation and scale relative to
        /// the container; its world rotation is then set to zero.
        /// </summary>
        private void InitWingModel(GameObject _wingModel, GameObject _objContainer)
        {
            _wingModel.transform.SetParent(_objContainer.transform, false);
            _wingModel.transform.eulerAngles = Vector3.zero;
            _wingModel.SetActive(true);
        }

        private void InitCharacterModel(GameObject _characterModel, GameObject _objContainer)
        {
            Rigidbody rigidBody = _characterModel.GetComponent<Rigidbody>();
            if (rigidBody != null)
            {
                // Keeps physics gravity from pulling the model down while it is shown.
                rigidBody.useGravity = false;
            }

            _characterModel.transform.SetParent(_objContainer.transform, false);
            _characterModel.SetActive(true);
        }

        public void StartCharacterAnimation()
        {
            // 캐릭터의 idle 애니메이션 실행
            if (m_objCharacterModel != null)
            {
                Animator objCharacterAnimator = m_objCharacterModel.GetComponent<Animator>();
                if (objCharacterAnimator != null)
                {
                    objCharacterAnimator.Play("idle0");
                }
            }
        }

        private void EnableTouch()
        {
            this.m_bActivateTouch = true;
        }

        private void DisableTouch()
        {
            this.m_bActivateTouch = false;
        }

        public void OnClick_BackButton()
        {
            this.Close();
        }

        private void Update()
        {
            // A press of the primary mouse button anywhere tries to close the popup, subject to
            // the touch check in Close; Update only runs while the object is active.
            if(Input.GetMouseButtonDown(0))
                this.Close();
        }
    }
}

/*
 * Shows a score popup with the current character model running at half speed beneath it. Open
 * activates the object, pushes it onto the back-button stack, writes the score and acquires the
 * model. Close undoes these steps in turn: it pops, deactivates and releases the model, then
 * invokes the callback once and clears it. A one-second coroutine hides the tap prompt and ignores
 * taps. The back button goes through the same tap check, so it also does nothing during that
 * second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.resource;


namespace tangent.tomrun.ui.popup
{
    public class Highscore : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public delegate void ONCLOSE();

        public Text i_txtScore;
        public GameObject i_objTapToContinue;
        public Transform i_tfmTom;

        private ONCLOSE m_fnOnClose;
        private bool m_bOpened;
        private bool m_bIgnoreTap;
        private GameObject m_characterModel;
        private Animator m_animator;

        /// <summary>
        /// Hides the popup when it is active in the scene at load; when Open is what activates it,
        /// m_bOpened is already true and it stays visible.
        /// </summary>
        void Awake()
        {
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open(long lScore, ONCLOSE fnOnClose = null)
        {
            m_fnOnClose = fnOnClose;
            m_bOpened = true;
            // Activation must come before Init, because Unity cannot start the Play_Wait coroutine
            // on an inactive object.
            gameObject.SetActive(true);
            BackButtonHandler.Instance.Push(this);

            Init(lScore);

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
                // Cleared so that a later Close without a fresh Open does not fire the old
                // callback.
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

        private void Init(long lScore)
        {
            i_txtScore.text = lScore.ToString();
            StartCoroutine(Play_Wait());
        }

        private void AttachTom()
        {
            // Start event is dispatched before acquiring and matched by the end event in
            // DetachTom.
            ResourceManager.Instance.DispatchUIStartUsingCharacterModelsEvent();
            m_characterModel = ResourceManager.Instance.AcquireUICharacterModel(this, MyInfo.Instance.CurrentCharacterID, MyInfo.Instance.CurrentCostumeID);
            m_characterModel.transform.SetParent(i_tfmTom, false);
            m_characterModel.SetActive(true);

            m_animator = m_characterModel.GetComponent<Animator>();
            if (m_animator != null)
            {
                m_animator.Play("run");
                // Half speed is reset to 1 in DetachTom before the model is released.
                SetAnimatorSpeed(0.5f);
            }
        }

        private void DetachTom()
        {
            SetAnimatorSpeed(1f);

            if (m_characterModel != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_characterModel);
                m_characterModel = null;
            }

            ResourceManager.Instance.DispatchUIEndUsingCharacterModelsEvent();
        }

        private void SetAnimatorSpeed(float value)
        {
            if (m_animator != null)
                m_animator.speed = value;
        }

        /// <summary>
        /// Sets the ignore flag before the delay and clears it after. A tap during the first second
        /// is dropped, not queued.
        /// </summary>
        IEnumerator Play_Wait()
        {
            m_bIgnoreTap = true;
            i_objTapToContinue.SetActive(false);
            yield return new WaitForSeconds(1f);
            m_bIgnoreTap = false;
            i_objTapToContinue.SetActive(true);
        }
    }
}

/*
 * Runs a mystery-box reveal as a four-step state machine: prepare animation, tap to open, opening
 * animation and tap to continue. Init pops a reward from MysteryBoxManager, loads its item model
 * under i_tfmItem and enters the first step. Each step is entered through ChangeState, which first
 * runs the previous step's finish callback. Taps and the back button advance to the next enum
 * value unless taps are being ignored, and coroutines advance once the animator reaches named
 * states. Moving past the last step reaches MAX, which calls Init for the next queued box. The
 * popup closes only when the queue returns null.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.resource;
using tangent.tomrun.sound;
using tangent.gamelib;


namespace tangent.tomrun.ui.popup
{
    public class OpenMysteryBox : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public delegate void ONCLOSE();
        private delegate void FINISH_STATE();

        public GameObject i_objReward;
        public Text i_txtRewardName;
        public Text i_txtRewardCount;

        public GameObject i_objTapToOpen;
        public GameObject i_objTapToContinue;

        public Transform i_tfmItem;
        public Animator i_animMysteryBox;
        public string i_strAnimationLayerName;

        public string i_strState_PrepareToStart;
        public string i_strState_ReadyToOpen;
        public string i_strState_Open;
        public string i_strState_FinishOpen;

        private ONCLOSE m_fnOnClose;
        private bool m_bOpened;
        private bool m_bIgnoreTap;
        /// <summary>
        /// Starts at MAX so that no step is current before the first Init.
        /// </summary>
        private State m_eState = State.MAX;
        /// <summary>
        /// Each step's start sets this and the next ChangeState runs it exactly once, so a step's
        /// cleanup happens before the next step's setup.
        /// </summary>
        private FINISH_STATE m_fnFinishState;
        private MysteryBoxManager.MysteryBoxReward m_objReward;
        /// <summary>
        /// Resolved from the layer name in each Init; every animator state check below reads this
        /// layer.
        /// </summary>
        private int m_nAnimatorLayerIndex;

        enum State
        {
            PREPARE_TO_START,
            TAP_TO_OPEN,
            OPENING_ANIMATION,
            TAP_TO_CONTINUE,
            MAX
        }

        void Awake()
        {
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open(ONCLOSE fnOnClose)
        {
            m_fnOnClose = fnOnClose;
            m_bOpened = true;
            gameObject.SetActive(true);
            BackButtonHandler.Instance.Push(this);
            Init();
        }

        private void Close()
        {
            m_bOpened = false;
            BackButtonHandler.Instance.Pop(this);
            gameObject.SetActive(false);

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

            GoNextState();
        }
        #endregion Button

        IEnumerator Play_IgnoreTap(float fIgnoreTime)
        {
            m_bIgnoreTap = true;
            yield return new WaitForSeconds(fIgnoreTime);
            m_bIgnoreTap = false;
        }

        private void Init()
        {
            // Returns null once the queue is empty, which ends the chain of boxes by closing.
            m_objReward = MysteryBoxManager.Instance.PopMysteryBox();
            if(m_objReward == null)
            {
                Close();
                return;
            }

            // Cleared so the first step of a new box has no earlier step to finish.
            m_fnFinishState = null;
            m_nAnimatorLayerIndex = i_animMysteryBox.GetLayerIndex(i_strAnimationLayerName);
            i_objReward.SetActive(false);
            i_objTapToOpen.SetActive(false);
            i_objTapToContinue.SetActive(false);

            // Any previous box's model was already removed by Finish_TapToContinue before this
            // Init.
            AttachItem3D();

            ChangeState(State.PREPARE_TO_START);
        }

        private void AttachItem3D()
        {
            GameObject objItemModel = ResourceManager.Instance.LoadItemModel(m_objReward.ItemID);
            objItemModel.transform.SetParent(i_tfmItem, false);
        }

        private void DetachItem3D()
        {
            // Removes every child under i_tfmItem, then lets Unity unload assets that are no
            // longer referenced.
            GameObjectTool.RemoveAllChild(i_tfmItem);
            Resources.UnloadUnusedAssets();
        }

        #region State
        private void ChangeState(State eState)
        {
            if(m_fnFinishState != null)
            {
                m_fnFinishState();
                m_fnFinishState = null;
            }

            m_eState = eState;
            // Reset on every change; a step that must block taps sets the flag again in its start
            // method.
            m_bIgnoreTap = false;

            switch (eState)
            {
                case State.PREPARE_TO_START:
                    Start_PrepareToStart();
                    break;
                case State.TAP_TO_OPEN:
                    Start_TapToOpen();
                    break;
                case State.OPENING_ANIMATION:
                    Start_OpeningAnimation();
                    break;
                case State.TAP_TO_CONTINUE:
                    Start_TapToContinue();
                    break;
                case State.MAX:
                    // Reached after the last step, so the next box starts in the same open popup.
                    Init();
                    break;
            }
        }

        private void GoNextState()
        {
            // Relies on declaration order: TAP_TO_CONTINUE plus one is MAX, which loops back to
            // Init.
            State eState = m_eState + 1;
            ChangeState(eState);
        }

        #region Step1 : 준비
        private void Start_PrepareToStart()
        {
            m_fnFinishState = Finish_PrepareToStart;

            // Taps are blocked for the whole prepare animation, so only the coroutine below can
            // advance this step.
            m_bIgnoreTap = true;
            i_animMysteryBox.Play(i_strState_PrepareToStart);
            StartCoroutine(Play_WaitToReadyOpen());
        }

        private void Finish_PrepareToStart()
        {
            m_bIgnoreTap = false;
        }

        IEnumerator Play_WaitToReadyOpen()
        {
            // Waits one frame first so the check runs after Play has taken effect.
            yield return null;

            while(!i_animMysteryBox.GetCurrentAnimatorStateInfo(m_nAnimatorLayerIndex).IsName(i_strState_ReadyToOpen))
            {
                yield return null;
            }

            GoNextState();
        }
        #endregion Step1 : 준비

        #region Step2 : 탭하세요
        private void Start_TapToOpen()
        {
            m_fnFinishState = Finish_TapToOpen;

            i_objTapToOpen.SetActive(true);
        }

        private void Finish_TapToOpen()
        {
            i_objTapToOpen.SetActive(false);
        }
        #endregion Step2 : 탭하세요

        #region Step3 : 열리는 애니메이션
        private void Start_OpeningAnimation()
        {
            SoundManager.Instance.PlayEffect(SoundManager.EFFECT.BoxOpen);
            m_fnFinishState = Finish_OpeningAnimation;
            // Taps are blocked for 0.5 seconds. A tap after that skips straight to TAP_TO_CONTINUE
            // without waiting for the animation.
            StartCoroutine(Play_IgnoreTap(0.5f));
            i_animMysteryBox.Play(i_strState_Open);
            StartCoroutine(Play_WaitToFinishOpen());
        }

        /// <summary>
        /// Advances only while in OPENING_ANIMATION, so a late or repeated call does nothing.
        /// </summary>
        public void OnFinishOpeningAnimation()
        {
            if (m_eState == State.OPENING_ANIMATION)
                GoNextState();
        }

        IEnumerator Play_WaitToFinishOpen()
        {
            yield return null;

            while (!i_animMysteryBox.GetCurrentAnimatorStateInfo(m_nAnimatorLayerIndex).IsName(i_strState_FinishOpen))
            {
                yield return null;
            }

            // Guard against a tap having already moved past this step while the coroutine was
            // waiting.
            if (m_eState == State.OPENING_ANIMATION)
                GoNextState();
        }

        /// <summary>
        /// Nothing to undo; the opening animation is left playing for the next step.
        /// </summary>
        private void Finish_OpeningAnimation()
        {

        }
        #endregion Step3 : 열리는 애니메이션

        #region Step4 : 다음으로
        private void Start_TapToContinue()
        {
            m_fnFinishState = Finish_TapToContinue;

            i_objReward.SetActive(true);
            i_txtRewardName.text = ItemDataManager.Instance.GetById(m_objReward.ItemID).DisplayString;
            // Example: a count of 3 shows "x 3".
            i_txtRewardCount.text = string.Format("x {0}", m_objReward.ItemCount.ToString());
            i_objTapToContinue.SetActive(true);

            // When the opening was skipped by a tap, the animator jumps straight to the finished
            // state.
            if(!i_animMysteryBox.GetCurrentAnimatorStateInfo(m_nAnimatorLayerIndex).IsName(i_strState_FinishOpen))
                i_animMysteryBox.Play(i_strState_FinishOpen);
        }

        private void Finish_TapToContinue()
        {
            i_objTapToContinue.SetActive(false);
            // The model is removed only after the reward is acknowledged, just before MAX runs
            // Init for the next box.
            DetachItem3D();
        }
        #endregion Step4 : 다음으로
        #endregion State
    }
}

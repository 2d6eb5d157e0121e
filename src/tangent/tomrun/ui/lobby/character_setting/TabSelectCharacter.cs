/*
 * Runs the lobby's character and costume selection tab: a character list on one side and, for the
 * chosen character, a list of costume items that each hold a 3D preview model borrowed from
 * ResourceManager. Choosing a character rebuilds the costume list and its models, and choosing a
 * costume refreshes the name texts, the select/buy buttons and the preview animation. Opening the
 * tab subscribes to ResourceManager's model events and starts a per-frame idle-animation loop, and
 * Close undoes both and returns every model. Inventory events keep the buttons current while the
 * tab is open, and a CurtainCall that borrows one of these models hides the costume list until the
 * model comes back.
 */
#region

using System.Collections;
using System.Collections.Generic;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using tangent.tomrun.ui.popup;
using tangent.tomrun.item;
using tangent.tomrun.resource;
using tangent.tomrun.social;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace tangent.tomrun.ui.lobby.character_setting
{
    /// <summary>
    /// 캐릭터 선택 화면
    /// </summary>
    public class TabSelectCharacter : TabWindow
    {
        public MainCharacterList i_objMainCharacterList;   // 캐릭터 리스트
        public PanelManager_Select i_objCostumeList;       // 코스튬 리스트

        public Text i_txtTitle;                            // 타이틀

        public GameObject i_objCostumeItem;                // 코스튬 이미지

        public Text i_txtCharacterName;                    // 캐릭터 이름
        public Text i_txtCostumeName;                      // 코스튬 이름
        public Image i_imgCostumePaymentIcon;              // 코스튬 결제 아이콘

        public Button i_btnSelect;                         // 선택 버튼
        public Text i_txtSelect;                           // 선택 버튼 텍스트

        public Button i_btnBuy;                            // 잠금 버튼
        public Image i_imgLockPaymentIcon;                 // 잠금 버튼 결제 아이콘
        public Text i_txtCostumePrice;                     // 잠금 버튼 결제 가격
        public Button i_btnBuyLock;                        // 언락 요구량 부족 버튼
        public Text i_txtDescriptionLock;                  // 언락 요구량 부족 버튼 텍스트

        // 스킨변경 토글
        [SerializeField]
        private Toggle[] i_skinToggles;

        // 스킨변경 토글의 부모
        [SerializeField]
        private Transform i_trfSkinHolder;

        // 미리보기 인덱스
        private int m_nCurrentDisplayCharacterID = -1;
        /// <summary>
        /// Index into m_listCurrentCostumeData (and into i_skinToggles), not a costume ID; for
        /// costumes [0, 2, 5] showing costume 5 it is 2.
        /// </summary>
        private int m_nCurrentDisplayCostumeIndex = -1;

        // 코스튬 제어 관련 변수.
        private List<CostumeData> m_listCurrentCostumeData;
        /// <summary>
        /// Costume ID to the preview model borrowed for it; null after ReleaseCharacterModels until
        /// ChangeCostumeList builds a new one.
        /// </summary>
        private Dictionary<int, GameObject> m_listCurrentCharacterModels;
        /// <summary>
        /// Preview model to the costume list item that hosts it, so the CurtainCall handlers can
        /// put a returned model back into its own item.
        /// </summary>
        private Dictionary<GameObject, GameObject> m_listCurrentCharacterModelContainers;

        // 캐릭터 대기 모션 스테이트
        private CharacterRandomAnimator m_randomAnimator = new CharacterRandomAnimator();
        // 이전 선택된 코스튬 ID.
        private int m_oldCostumeID = -1;
        // 기본 캐릭터 각도.
        private const int m_nDefaultAngle = 30;

        /// <summary>
        /// Set after the first OnOpen runs Init; also keeps Close from touching i_skinToggles
        /// before Init has filled it.
        /// </summary>
        private bool m_bInit = false;

        private void Awake()
        {
            this.i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "PUPPY_TITLE").Text;

            // These subscriptions last for the object's whole lifetime, not just while the tab is
            // open, so the handlers can run before the first open and return while it is closed.
            CharacterInventory.Event_OnObtainCostume += this.OnObtainCostume;
            CharacterInventory.Event_OnLoseCostume += this.OnLoseCostume;
        }

        void OnDestroy()
        {
            CharacterInventory.Event_OnObtainCostume -= this.OnObtainCostume;
            CharacterInventory.Event_OnLoseCostume -= this.OnLoseCostume;
        }

        public void OnObtainCostume(int nNewCharacterID, int nNewCostumeID, bool bReadd)
        {
            // Closed, or never opened yet: there is no preview to refresh (the costume list is
            // null until the first open, and the models are released at Close).
            if (this.m_bOpen == false)
            {
                return;
            }

            int nCharacterID = this.m_nCurrentDisplayCharacterID;
            // Reads the costume at the display index, which is only valid while the tab is open
            // and the list is built.
            int nCostumeID = this.m_listCurrentCostumeData[this.m_nCurrentDisplayCostumeIndex].CostumeID;
            if (nCharacterID == nNewCharacterID && nCostumeID == nNewCostumeID)
            {
                // Obtaining the costume on display makes it the equipped one through
                // OnChange_SelectedCostume; passing null keeps the current animation instead of
                // restarting it.
                this.OnChange_SelectedCostume(null);
            }
        }

        /// <summary>
        /// Only the costume on display matters; losing any other costume changes nothing on screen.
        /// </summary>
        public void OnLoseCostume(int nLostCharacterID, int nLostCostumeID)
        {
            // 비활성 상태일 땐 Clear 동작중이므로 갱신 X
            if (this.m_bOpen == false)
            {
                return;
            }

            int nCharacterID = this.m_nCurrentDisplayCharacterID;
            int nCostumeID = this.m_listCurrentCostumeData[this.m_nCurrentDisplayCostumeIndex].CostumeID;
            if (nCharacterID == nLostCharacterID && nCostumeID == nLostCostumeID)
            {
                int nCurrentCostumeIndex = this.m_nCurrentDisplayCostumeIndex;
                // Redrawing the same index re-reads ownership, so the select button gives way to
                // the buy or locked button.
                this.OnChange_DisplayCostume(nCurrentCostumeIndex);
            }
        }

        /// <summary>
        /// 최초 한 번만 초기화.
        /// </summary>
        private void Init()
        {
            // Runs only once because it also adds OnChange_DisplayCostume to the costume list's
            // selection event, which would otherwise gain another handler on every open.
            this.m_nCurrentDisplayCharacterID = MyInfo.Instance.CurrentCharacterID;
            this.m_nCurrentDisplayCostumeIndex = MyInfo.Instance.CurrentCostumeID;

            // When no toggles were assigned in the Inspector, every Toggle found under
            // i_trfSkinHolder is used, in hierarchy order.
            if (i_skinToggles == null)
            {
                i_skinToggles = i_trfSkinHolder.gameObject.GetComponentsInChildren<Toggle>();
            }

            this.i_objMainCharacterList.Init();

            // 콜백 추가.
            this.i_objCostumeList.OnChangeSelectedEventHandler += this.OnChange_DisplayCostume;
            this.ChangeCostumeList(MyInfo.Instance.CurrentCharacterID);
        }

        /// <summary>
        /// 코스튬 선택 버튼 클릭
        /// </summary>
        public void OnClick_Select()
        {
            // An owned costume is simply equipped and its preview restarted at idle0.
            if (CharacterInventory.Instance.HasCostume(this.m_nCurrentDisplayCharacterID, this.m_listCurrentCostumeData[this.m_nCurrentDisplayCostumeIndex].CostumeID) == true)
            {
                // 코스튬 선택한 경우.
                this.OnChange_SelectedCostume("idle0");
                return;
            }

            // 선택할 수 없는 경우.
            int nCharacterID = this.m_nCurrentDisplayCharacterID;
            int nCostumeID = this.m_listCurrentCostumeData[this.m_nCurrentDisplayCostumeIndex].CostumeID;
            CostumeData costumeDataForCost = CostumeDataManager.Instance.GetCostumeData(nCharacterID, nCostumeID);

            // A costume with the T_LOGIN_FACEBOOK payment type cannot be bought here, so the
            // button is disabled rather than calling BuyCostume.
            if (costumeDataForCost.PaymentType == (int)ITEM_PREDEFINED_ID.T_LOGIN_FACEBOOK)
            {
                // 로그인 하고 오세요.
                this.i_btnSelect.interactable = false;
                return;
            }

            // ProductDataManager does the purchase; only the result type is used here, to pick
            // what to show next.
            BUY_RESULT_TYPE buyResult = ProductDataManager.Instance.BuyCostume(nCharacterID, nCostumeID);
            switch (buyResult)
            {
                case BUY_RESULT_TYPE.SUCCESS:               // 구입 성공.
                    // A successful purchase equips the costume straight away without restarting
                    // its animation.
                    this.OnChange_SelectedCostume();
                    break;

                case BUY_RESULT_TYPE.FAIL_NEED_BASE_COSTUME:    // 베이스 코스튬을 먼저 구입해야한다.
                    // Costumes other than ID 0 need the base costume first; ChangeDisplayCostume
                    // normally shows the locked button in that case.
                    ConfirmPopup.Instance.Open("Sorry", "Unlock base costume first", null, ConfirmPopup.BUTTON_TYPE.OK, false, false);
                    break;

                case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN:  // 코인 부족.
                    // The price is passed in so the popup can show how much coin is needed.
                    PopupManager.Instance.i_objNotEnoughAsset.Open(ITEM_PREDEFINED_ID.COIN, costumeDataForCost.Price, null);
                    break;

                case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY:   // KEY 부족.
                    PopupManager.Instance.i_objNotEnoughAsset.Open(ITEM_PREDEFINED_ID.PEANUT, costumeDataForCost.Price, null);
                    break;

                case BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT: // 인자 에러.
                default:
                    break;
            }
        }

        /// <summary>
        /// 캐릭터 선택 버튼
        /// </summary>
        /// <param name="objChange"></param>
        public void OnChange_Character(GameObject objChange)
        {
            // Called with the GameObject of a character list item; items without Data are ignored.
            MainCharacterItem mainCharacterItem = objChange.GetComponent<MainCharacterItem>();
            if (mainCharacterItem.Data == null)
            {
                return;
            }

            // The display ID has to be set before ChangeCostumeList, which reads it through
            // ChangeDisplayCostume for the name and ownership checks.
            this.m_nCurrentDisplayCharacterID = mainCharacterItem.Data.CharacterID;
            this.ChangeCostumeList(mainCharacterItem.Data.CharacterID);

            mainCharacterItem.SetStateItem();
        }

        public override void Close()
        {
            // Before closing, the view is set back to the equipped character so the next open
            // starts in step with MyInfo.
            this.m_nCurrentDisplayCharacterID = MyInfo.Instance.CurrentCharacterID;
            this.i_objMainCharacterList.SelectCharacterForce(this.m_nCurrentDisplayCharacterID);

            // Finds the index of the equipped costume within that character's costume list, for
            // the skin toggle below.
            this.m_nCurrentDisplayCostumeIndex = CostumeDataManager.Instance.GetCostumeDataByCharacterID(this.m_nCurrentDisplayCharacterID).FindIndex(costumeData => costumeData.CostumeID == MyInfo.Instance.CurrentCostumeID);

            if (this.m_bInit)
            {
                this.i_skinToggles[this.m_nCurrentDisplayCostumeIndex].isOn = true;
            }

            // These subscriptions are added again on every OnOpen, so each open and close adds and
            // removes exactly one handler.
            ResourceManager.Instance.OnCharacterModelAcquired -= OnCharacterModelAcquired;
            ResourceManager.Instance.OnCharacterModelReleased -= OnCharacterModelReleased;

            // Stops the idle loop started in OnOpen, so reopening does not run two loops side by
            // side.
            StopAllCoroutines();
            this.m_randomAnimator.ClearTargetAnimator();
            this.m_randomAnimator.Pause();
            // Returns every borrowed preview model to ResourceManager and drops both dictionaries.
            this.ReleaseCharacterModels();

            // Paired with DispatchUIStartUsingCharacterModelsEvent in OnOpen.
            ResourceManager.Instance.DispatchUIEndUsingCharacterModelsEvent();

            base.Close();
        }

        /// <summary>
        /// 윈도우가 열릴 때.
        /// </summary>
        protected override void OnOpen()
        {
            Debug.Log("Open TabSelectCharacter");

            // 커튼콜 복원
            ResourceManager.Instance.DispatchUIStartUsingCharacterModelsEvent();
            // Only the CurtainCall handlers below use these events; they match models by reference
            // against m_listCurrentCharacterModelContainers.
            ResourceManager.Instance.OnCharacterModelAcquired += OnCharacterModelAcquired;
            ResourceManager.Instance.OnCharacterModelReleased += OnCharacterModelReleased;

            // 1회만 초기화.
            if (this.m_bInit == false)
            {
                // The first open builds everything through Init; later opens only resync to the
                // equipped character and rebuild the costume list.
                this.Init();
                this.m_bInit = true;
            }
            // 매번 초기화.
            else
            {
                this.m_nCurrentDisplayCharacterID = MyInfo.Instance.CurrentCharacterID;
                this.i_objMainCharacterList.SelectCharacterForce(this.m_nCurrentDisplayCharacterID);

                this.ChangeCostumeList(MyInfo.Instance.CurrentCharacterID);
            }
            // ChangeCostumeList has already set a target animator; clearing it here leaves the
            // timer disabled until the next costume change sets a target again.
            this.m_randomAnimator.ClearTargetAnimator();
            this.m_randomAnimator.Play();
            StartCoroutine(this.PlayChanracterRandomAnimation());
        }

        /// <summary>
        /// 코스튬 버튼 선택.
        /// </summary>
        /// <param name="nIndex"></param>
        public void OnChange_DisplayCostume(int nIndex)
        {
            // Used as the costume list's selection handler and by OnLoseCostume; it only changes
            // the preview and never equips anything.
            string strCostumeAnimationState = CharacterRandomAnimator.GetRandomIdleAnimationName();
            ChangeDisplayCostume(nIndex, strCostumeAnimationState);
        }

        /// <summary>
        /// 코스튬 선택되었음. (제화)
        /// </summary>
        /// <param name="strCostumeAnimationState"></param>
        private void OnChange_SelectedCostume(string strCostumeAnimationState = null)
        {
            // Equips the costume shown at the current index, then redraws so the button turns to
            // the selected state.
            MyInfo.Instance.ChangeCharacter(this.m_nCurrentDisplayCharacterID, this.m_listCurrentCostumeData[this.m_nCurrentDisplayCostumeIndex].CostumeID);
            ChangeDisplayCostume(this.m_nCurrentDisplayCostumeIndex, strCostumeAnimationState);
        }

        /// <summary>
        /// 미리보기 변경 명령.
        /// </summary>
        /// <param name="nIndex"></param>
        /// <param name="strCostumeAnimationState"></param>
        private void ChangeDisplayCostume(int nIndex, string strCostumeAnimationState = null)
        {
            // The animator target is dropped first so the old model's timer cannot fire while the
            // new costume is being set up.
            this.m_randomAnimator.ClearTargetAnimator();

            // nIndex must be within m_listCurrentCostumeData; everything below reads the costume
            // at this index.
            this.m_nCurrentDisplayCostumeIndex = nIndex;
            string costumeID = CostumeDataManager.CostumeIDString(this.m_nCurrentDisplayCharacterID, this.m_listCurrentCostumeData[this.m_nCurrentDisplayCostumeIndex].CostumeID);
            string strCostue = CostumeNameManager.Instance.GetNameByID(costumeID);

            this.i_txtCharacterName.text = CharacterNameManager.Instance.GetCharacterName(this.m_nCurrentDisplayCharacterID);
            this.i_txtCostumeName.text = strCostue;

            this.i_objCostumeList.ResetRotationDisplay();
            this.i_objCostumeList.SelectItemForce(this.m_nCurrentDisplayCostumeIndex);

            var currentCostume = this.m_listCurrentCostumeData[this.m_nCurrentDisplayCostumeIndex];

            string strCostPrice = string.Empty;

            bool isInteractableSelectButton = true;

            // Owned costumes show only the select button; unowned ones show either the buy button
            // or the locked button.
            if (CharacterInventory.Instance.HasCostume(this.m_nCurrentDisplayCharacterID, currentCostume.CostumeID) == true)
            {
                // The costume already equipped shows the selected text and a non-clickable button.
                if (MyInfo.Instance.CurrentCharacterID == this.m_nCurrentDisplayCharacterID && MyInfo.Instance.CurrentCostumeID == currentCostume.CostumeID)
                {
                    this.i_txtSelect.text = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECTED").Text;
                    isInteractableSelectButton = false;
                }
                else
                {
                    this.i_txtSelect.text = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECT").Text;
                }

                this.i_btnSelect.gameObject.SetActive(true);
                this.i_btnSelect.interactable = isInteractableSelectButton;
                this.i_btnBuy.gameObject.SetActive(false);
                this.i_btnBuyLock.gameObject.SetActive(false);
            }
            else
            {
                // The base costume is costume ID 0. It counts as already unlocked itself, so the
                // base is never locked behind itself.
                bool baseUnlockComplete = CharacterInventory.Instance.HasCostume(this.m_nCurrentDisplayCharacterID, 0) || currentCostume.CostumeID == 0;
                int paymentType = currentCostume.PaymentType;
                // The buy button gets one payment icon and the locked button the other, so exactly
                // one of the two is visible.
                this.i_imgCostumePaymentIcon.gameObject.SetActive(baseUnlockComplete);
                this.i_imgCostumePaymentIcon.sprite = ResourceManager.Instance.GetIcon(paymentType);

                this.i_imgLockPaymentIcon.gameObject.SetActive(!baseUnlockComplete);
                this.i_imgLockPaymentIcon.sprite = ResourceManager.Instance.GetIcon(paymentType);

                switch (paymentType)
                {
                    case (int)ITEM_PREDEFINED_ID.T_LOGIN_FACEBOOK:
                        strCostPrice = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_LOGIN").Text;
                        break;
                    default:
                        string strFormat = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_PRICE_FORMAT").Text;
                        strCostPrice = string.Format(strFormat, currentCostume.Price);
                        break;
                }

                // With base costume owned the buy button is shown; without it the locked button is
                // shown, which holds the price in i_txtDescriptionLock.
                this.i_btnSelect.gameObject.SetActive(false);
                this.i_btnBuy.gameObject.SetActive(baseUnlockComplete);

                this.i_btnBuyLock.gameObject.SetActive(!baseUnlockComplete);
            }

            // Both price texts are filled whatever the ownership, since their buttons are only
            // hidden, not cleared.
            this.i_txtCostumePrice.text = currentCostume.Price.ToString();
            this.i_txtDescriptionLock.text = currentCostume.Price.ToString();

            // 모델
            GameObject goNewCharacterModel = null;
            // A costume whose model could not be acquired has no entry here; the texts and buttons
            // still update but no animator is hooked.
            if (this.m_listCurrentCharacterModels.TryGetValue(currentCostume.CostumeID, out goNewCharacterModel))
            {
                // 애니메이션 변경.
                var characterAnimator = goNewCharacterModel.GetComponent<Animator>();
                if (characterAnimator != null)
                {
                    this.m_randomAnimator.SetupTargetAnimator(characterAnimator);
                    // A null state leaves the model's current animation running; the random
                    // animator still restarts its 7 second timer.
                    if (strCostumeAnimationState != null)
                    {
                        characterAnimator.Play(strCostumeAnimationState);
                    }
                }

                // Resets the display rotation to the default 30 degree Y angle, using the model's
                // grandparent as the rotating object.
                this.i_objCostumeList.SetDisplayModelTransform(goNewCharacterModel.transform.parent.parent, new Vector3(0f, m_nDefaultAngle, 0f));
            }

            // 이전 캐릭터가 존재한다면...
            if (this.m_oldCostumeID >= 0 && this.m_oldCostumeID != currentCostume.CostumeID)
            {
                // Moving away from a costume puts its model back on idle0, so it is not caught
                // mid-animation when shown again.
                goNewCharacterModel = null;
                if (this.m_listCurrentCharacterModels.TryGetValue(this.m_oldCostumeID, out goNewCharacterModel))
                {
                    Animator characterAnimator = goNewCharacterModel.GetComponent<Animator>();
                    if (characterAnimator != null)
                    {
                        characterAnimator.Play("idle0");
                    }
                }
            }

            // Remembered for the next call; ChangeCostumeList resets it to -1 so a rebuilt list
            // has no previous model to reset.
            this.m_oldCostumeID = currentCostume.CostumeID;
        }

        /// <summary>
        /// 캐릭터 선택.
        /// </summary>
        /// <param name="nCharacterID"></param>
        private void ChangeCostumeList(int nCharacterID)
        {
            // Models of the previous character are returned before new ones are acquired, so only
            // one character's models are held at a time.
            this.m_oldCostumeID = -1;
            this.ReleaseCharacterModels();

            // New dictionaries replace the nulled ones; the CurtainCall handlers read these and
            // ignore models not in them.
            this.m_listCurrentCharacterModels = new Dictionary<int, GameObject>();
            this.m_listCurrentCharacterModelContainers = new Dictionary<GameObject, GameObject>();
            this.i_objCostumeList.RemoveAll();

            // 생성할 코스튬 목록
            this.m_listCurrentCostumeData = CostumeDataManager.Instance.GetCostumeDataByCharacterID(nCharacterID);

            // 코스튬 이미지 추가
            int nIndex = 0;
            // Defaults to the first costume; it moves to the equipped costume only if this
            // character is the one in use, for example character 3 with costumes [0, 2, 5] and
            // costume 5 equipped gives index 2, while viewing character 4 gives 0.
            this.m_nCurrentDisplayCostumeIndex = 0;
            foreach (CostumeData sCostumeData in this.m_listCurrentCostumeData)
            {
                int nCostumeID = sCostumeData.CostumeID;
                string costumeID = CostumeDataManager.CostumeIDString(nCharacterID, nCostumeID);

                GameObject goCostumeItem = Instantiate(this.i_objCostumeItem);
                this.i_objCostumeList.AddItem(goCostumeItem);

                // 모델을 생성한다.
                GameObject goCharacterModel = ResourceManager.Instance.AcquireUICharacterModel(this, nCharacterID, nCostumeID);
                // ResourceManager may return null, in which case the item is listed without a
                // model.
                if (goCharacterModel != null)
                {
                    // 모델 관리 컨테이너에 추가
                    this.m_listCurrentCharacterModels[nCostumeID] = goCharacterModel;
                    this.m_listCurrentCharacterModelContainers[goCharacterModel] = goCostumeItem;

                    // 모델 데이터 인스턴싱 처리
                    InitCharacterModel(goCharacterModel, goCostumeItem);
                }

                // Works out where the equipped costume sits in the list while the list is being
                // built.
                if (nCharacterID == MyInfo.Instance.CurrentCharacterID && nCostumeID == MyInfo.Instance.CurrentCostumeID)
                {
                    this.m_nCurrentDisplayCostumeIndex = nIndex;
                }

                nIndex++;
            }

            // Only as many costumes as there are toggles can be marked; a larger index is logged
            // and left unmarked.
            if (this.m_nCurrentDisplayCostumeIndex < this.i_skinToggles.Length)
            {
                this.i_skinToggles[this.m_nCurrentDisplayCostumeIndex].isOn = true;
            }
            else
            {
                TLog.Log("토글 활성화 인덱스 초과");
            }

            // Shows the chosen costume with the idle state, which also fills the texts and
            // buttons.
            this.ChangeDisplayCostume(this.m_nCurrentDisplayCostumeIndex, CharacterRandomAnimator.GetRandomIdleAnimationName());
        }

        /// <summary>
        /// Puts a preview model inside its costume item and readies it for display; also used when
        /// a CurtainCall hands a model back.
        /// </summary>
        private void InitCharacterModel(GameObject _characterModel, GameObject _containerItem)
        {
            // 중력을 끔.
            Rigidbody characterRigidbody = _characterModel.GetComponent<Rigidbody>();
            if (characterRigidbody != null)
            {
                // Turns gravity off so the model's Rigidbody does not drop it out of the item.
                characterRigidbody.useGravity = false;
            }

            CenterSelectItem comCenterSelectItem = _containerItem.GetComponent<CenterSelectItem>();

            // 모델 부모 설정
            _characterModel.transform.SetParent(comCenterSelectItem.i_rtfmRotController.GetChild(0).transform, false);
            // Parented with worldPositionStays false so it takes the item's local space; it is
            // turned to -180 degrees on Y in world space and centred.
            _characterModel.SetActive(true);
            _characterModel.transform.eulerAngles = new Vector3(0, -180, 0);
            _characterModel.transform.localPosition = Vector3.zero;

            // 모델 출력을 위한 설정
            this.i_objCostumeList.SetDisplayModelTransform(_characterModel.transform.parent.parent, new Vector3(0f, m_nDefaultAngle, 0f));
            Animator characterAnimator = _characterModel.GetComponent<Animator>();
            if (characterAnimator != null)
            {
                characterAnimator.Play("idle0");
            }
        }

        private void ReleaseCharacterModels()
        {
            // With no dictionary there is nothing to return; a second call only sets the
            // containers to null again.
            if (this.m_listCurrentCharacterModels != null)
            {
                foreach (GameObject goCharacterModel in this.m_listCurrentCharacterModels.Values)
                {
                    // The tab passes itself as requester, which is how the handlers below tell its
                    // own acquires and releases apart from a CurtainCall's.
                    ResourceManager.Instance.ReleaseCharacterModel(this, goCharacterModel);
                }

                this.m_listCurrentCharacterModels = null;
            }

            this.m_listCurrentCharacterModelContainers = null;
        }

        /// <summary>
        /// 캐릭터 대기 모션 플레이 루틴
        /// </summary>
        /// <returns></returns>
        private IEnumerator PlayChanracterRandomAnimation()
        {
            // Runs once per frame from OnOpen until Close calls StopAllCoroutines; it only
            // advances the random animator.
            while (true)
            {
                this.m_randomAnimator.Update();

                yield return null;
            }
        }

        /// <summary>
        /// Another requester of type CurtainCall has taken one of this tab's preview models.
        /// </summary>
        private void OnCharacterModelAcquired(object _requester, GameObject _model)
        {
            // Models acquired by this tab, or by requesters that are not CurtainCall, are ignored.
            if (_requester != this && _requester is CurtainCall)
            {
                if (this.m_listCurrentCharacterModelContainers != null &&
                    this.m_listCurrentCharacterModelContainers.ContainsKey(_model) == true)
                {
                    this.m_randomAnimator.Pause();
                    // The costume list is hidden and the animator paused while the CurtainCall
                    // owns the model.
                    this.i_objCostumeList.gameObject.SetActive(false);
                    this.i_objCostumeList.ResetRotationDisplay();

                    // 주어진 모델 애니메이션 초기화 처리.
                    InitCharacterModel(_model, _model.transform.parent.parent.parent.gameObject);
                }
            }
        }

        /// <summary>
        /// Undoes OnCharacterModelAcquired when a CurtainCall gives back one of this tab's models.
        /// </summary>
        private void OnCharacterModelReleased(object _requester, GameObject _model)
        {
            GameObject goContainerItem = null;
            if (_requester != this &&
                _requester is CurtainCall &&
                _model != null &&
                this.m_listCurrentCharacterModelContainers != null &&
                this.m_listCurrentCharacterModelContainers.TryGetValue(_model, out goContainerItem) == true)
            {
                // Shows the list again, puts the model back into its recorded item and resumes the
                // idle timer.
                this.i_objCostumeList.gameObject.SetActive(true);
                InitCharacterModel(_model, goContainerItem);
                this.m_randomAnimator.Play();

                TLog.Log("OnCharacterModelReleased" + goContainerItem.name);
            }
        }

        /// <summary>
        /// Tomrun 공통 랜덤 대기 애니메이션 관리자
        /// </summary>
        private class CharacterRandomAnimator
        {
            // 랜덤 애니메이션 재생 목표 지점
            private Animator m_randomAnimationTarget = null;
            // 랜덤 애니메이션 재생 여부
            private bool m_isPlaying = true;

            // 랜덤 에니메이션 재생 시간 정보
            private const float DURATION_RANDOM_ANIMATION_REPLAY = 7f;
            /// <summary>
            /// A negative time left means the timer is off; Update only counts down while it is
            /// above zero.
            /// </summary>
            private const float DURATION_RANDOM_ANIMATION_REPLAY_DISABLED = -1f;

            // 다음 랜덤 애니메이션 재생까지 남은 시간
            private float m_randomAnimationTimeLeft = DURATION_RANDOM_ANIMATION_REPLAY_DISABLED;

            /// <summary>
            /// Always returns "idle0", so every random idle request plays the same state.
            /// </summary>
            public static string GetRandomIdleAnimationName()
            {
                return "idle0";
            }

            /// <summary>
            /// 대기 모션 조정 처리 로직.
            /// </summary>
            public void Update()
            {
                // Counts down only when there is a target, playing is on and the timer is running.
                if (this.m_randomAnimationTarget != null &&
                    this.m_isPlaying == true &&
                    this.m_randomAnimationTimeLeft > 0f)
                {
                    // At 60 frames per second the 7 second timer lasts about 420 frames.
                    this.m_randomAnimationTimeLeft -= Time.deltaTime;

                    // 대기 모션 재생하고 다시 재생 시간 설정
                    if (this.m_randomAnimationTimeLeft < 0f)
                    {
                        // When the time runs out it plays the idle state and starts another 7
                        // second wait.
                        this.m_randomAnimationTarget.Play(GetRandomIdleAnimationName());
                        this.ResetTimer();
                    }
                }
            }

            /// <summary>
            /// Pause keeps the target and time left, so Play resumes from the same remaining time.
            /// </summary>
            public void Pause()
            {
                this.m_isPlaying = false;
            }

            public void Play()
            {
                this.m_isPlaying = true;
            }

            /// <summary>
            /// Clearing also switches the timer off; only SetupTargetAnimator starts it again.
            /// </summary>
            public void ClearTargetAnimator()
            {
                this.m_randomAnimationTarget = null;
                this.m_randomAnimationTimeLeft = DURATION_RANDOM_ANIMATION_REPLAY_DISABLED;
            }

            /// <summary>
            /// 애니메이션 대상.
            /// </summary>
            /// <param name="_targetAnimator">대상.</param>
            public void SetupTargetAnimator(Animator _targetAnimator)
            {
                // A null animator has the same effect as ClearTargetAnimator.
                if (_targetAnimator == null)
                {
                    this.ClearTargetAnimator();
                    return;
                }

                this.m_randomAnimationTarget = _targetAnimator;
                this.ResetTimer();
            }

            /// <summary>
            /// Starts a fresh 7 second wait.
            /// </summary>
            private void ResetTimer()
            {
                this.m_randomAnimationTimeLeft = DURATION_RANDOM_ANIMATION_REPLAY;
            }
        }
    }
}

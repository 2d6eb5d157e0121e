///  - tangent.tomrun.ui.lobby.character_setting.TabSelectCostume 에서 복사해 옴. 기능 다 동일함.
///  - 탈 것 리스트 및 선택/구매

using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.lobby.character_setting
{
    /// <summary>
    /// A lobby tab that lists every vehicle as a centered-selection item in ascending ID order. It
    /// shows the name, price and payment icon of the centered vehicle, and lets the player select
    /// an owned one or buy an unowned one. Vehicle models come from ResourceManager: they are
    /// acquired and parented into the items on each open, and released on close.
    /// </summary>
    public class TabSelectWing : TabWindow
    {
        /// <summary>
        /// OnChange_DisplayOption sets this from ownership, the option index and the payment type;
        /// each value then picks the button text, whether the button is interactable and whether
        /// the payment icon shows.
        /// </summary>
        private enum SELECTBUTTON_STATE
        {
            SELECT = 0,
            SELECTED,
            TURNOFF,
            TURNON,
            BUY,
            BUY_FACEBOOK,
            UNLOCK_FIRST
        }

        public Text i_txtTitle;
        public WingList i_wingList;
        public PanelManager_Select i_wingManager;
        public GameObject i_objWingItem;

        public Text i_txtWingName;
        public Image i_imgWingPaymentIcon;
        public Text i_txtWingPrice;

        public Button i_btnBuy;
        public Button i_btnSelect;
        public Text i_txtSelect;
        public Text i_txtWingInfo;

        private SELECTBUTTON_STATE m_selectBtnState = SELECTBUTTON_STATE.SELECT;

        /// <summary>
        /// Also the key into m_wingItemObjs; it starts at 0, so the first OnChange_DisplayWing call
        /// looks up ID 0 to hide its item.
        /// </summary>
        private int m_nCurrentDisplayWingID = 0;     //현재 선택(센터에 위치)되서 3d모델이 보여지는 costume
        private int m_nCurrentDisplayOptionIndex = 0;   //현재 선택되서 3d모델이 보여지는 costume의 option

        private Dictionary<string, GameObject> m_wingModels;    // <Model ID, Model object>
        /// <summary>
        /// Keyed by vehicle ID, with one instantiated list item per vehicle, built once in Init and
        /// reused on every later open.
        /// </summary>
        private Dictionary<int, GameObject> m_wingItemObjs;

        /// <summary>
        /// Makes Init run only on the first OnOpen of this component.
        /// </summary>
        private bool m_bInit = false;

        /// <summary>
        /// Position i holds the ID of the i-th item added to i_wingManager, which keeps the display
        /// order and the IDs lined up.
        /// </summary>
        private int[] m_arrWingIDByDiaplsyIndex;

        // Init !
        private void Init()
        {
            i_txtTitle.text = tangent.gamelib.localization.LocalizationManager.Instance.GetPhrase("UI", "WINGS_TITLE").Text;
            VehicleData[] vehcileDatas = VehicleDataManager.Instance.GetVehicleDataList();
            // Sorted ascending by ID, so vehicles with IDs 3, 1, 2 are shown in the order 1, 2, 3.
            System.Array.Sort<VehicleData>(vehcileDatas, VehicleDisplayOrderSorter);

            m_arrWingIDByDiaplsyIndex = new int[vehcileDatas.Length];
            m_wingItemObjs = new Dictionary<int, GameObject>();
            for (int i = 0; i < vehcileDatas.Length; i++)
            {
                m_arrWingIDByDiaplsyIndex[i] = vehcileDatas[i].ID;
            }

            // Existing items are cleared first, so the manager holds exactly one item per vehicle.
            i_wingManager.RemoveAll();
            for (int i = 0; i < vehcileDatas.Length; i++)
            {
                VehicleData currentData = VehicleDataManager.Instance.GetVehicleData(m_arrWingIDByDiaplsyIndex[i]);
                GameObject go = Instantiate(i_objWingItem);
                m_wingItemObjs[m_arrWingIDByDiaplsyIndex[i]] = go;
                i_wingManager.AddItem(go);
            }

            i_wingList.Init();

            // Subscribed here rather than in OnOpen, because Init runs once and the handler is
            // therefore attached only a single time.
            i_wingManager.OnChangeSelectedEventHandler += this.OnChange_DisplayVehicleFromVehicleList;
        }

        // Change Item
        public void OnChange_Wing(GameObject objChange)
        {
            WingToggleItem target = objChange.GetComponent<WingToggleItem>();
            // Items without data are ignored; otherwise the vehicle is shown and the item then
            // refreshes its own state display.
            if (target.Data == null)
            {
                return;
            }
            int nWingID = target.Data.ID;
            OnChange_DisplayWing(nWingID);

            target.SetStateItem();
        }

        // Select
        public void OnClick_Select()
        {
            // Acts on the centered vehicle. An owned one is equipped directly; otherwise a
            // purchase is attempted with the current option index, and only SUCCESS equips it.
            int nWingID = m_nCurrentDisplayWingID;

            VehicleState vehicleState = VehicleInventory.Instance.GetVehicleState(nWingID);
            VehicleData vehicleData = VehicleDataManager.Instance.GetVehicleData(nWingID);

            if (VehicleInventory.Instance.HasVehicle(nWingID) == true)
            {
                SelectCurrentWing(nWingID);
            }
            else
            {
                BUY_RESULT_TYPE buyResult = tangent.tomrun.data.ProductDataManager.Instance.BuyVehicle(nWingID, m_nCurrentDisplayOptionIndex);
                // A missing base costume shows a confirm popup. Too few COIN or PEANUT opens the
                // not-enough-asset popup with the option price as the amount needed. An invalid
                // argument and any other result do nothing.
                switch (buyResult)
                {
                    case BUY_RESULT_TYPE.SUCCESS:
                        SelectCurrentWing(nWingID);
                        break;
                    case BUY_RESULT_TYPE.FAIL_NEED_BASE_COSTUME:
                        {
                            popup.ConfirmPopup.Instance.Open("Sorry", "Unlock base costume first", null, popup.ConfirmPopup.BUTTON_TYPE.OK, false, false);
                        }


                        break;
                    case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN:
                        {
                            popup.PopupManager.Instance.i_objNotEnoughAsset.Open(item.ITEM_PREDEFINED_ID.COIN, vehicleData.GetOption().Price, null);
                        }

                        break;
                    case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY:
                        {
                            popup.PopupManager.Instance.i_objNotEnoughAsset.Open(item.ITEM_PREDEFINED_ID.PEANUT, vehicleData.GetOption().Price, null);
                        }

                        break;
                    case BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT:
                        break;
                    default:
                        break;
                }
            }
        }

        private void OnChange_DisplayWing(int _selectedWingID)
        {
            // Hides the item of the previous ID, then stores the new ID and shows its item in the
            // same expression; both IDs must be keys of m_wingItemObjs.
            m_wingItemObjs[m_nCurrentDisplayWingID].SetActive(false); ;
            m_wingItemObjs[m_nCurrentDisplayWingID = _selectedWingID].SetActive(true);
            // The first child of the item becomes the display model transform used by
            // i_wingManager.
            i_wingManager.SetDisplayModelTransform(m_wingItemObjs[m_nCurrentDisplayWingID].transform.GetChild(0));

            // Name, price and icon come from the vehicle's current option, and SetStateButton then
            // refreshes the buttons to match.
            VehicleData vehicleData = VehicleDataManager.Instance.GetVehicleData(m_nCurrentDisplayWingID);
            i_txtWingName.text = vehicleData.DisplayString;
            i_txtWingPrice.text = vehicleData.GetOption().Price.ToString();
            i_imgWingPaymentIcon.sprite = resource.ResourceManager.Instance.GetIcon((int)vehicleData.GetOption().PaymentType);
            i_txtWingInfo.text = tangent.gamelib.localization.LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_WING").Text;
            SetStateButton();
        }

        // Check States
        private void SetStateButton()
        {
            // An owned vehicle shows only the select button, disabled with the "selected" text
            // when it is already equipped; an unowned vehicle shows only the buy button.
            if (VehicleInventory.Instance.HasVehicle(m_nCurrentDisplayWingID) == true)
            {
                bool isSelectable = (m_nCurrentDisplayWingID != MyInfo.Instance.CurrentVehicleID);
                if (isSelectable)
                {
                    i_txtSelect.text = tangent.gamelib.localization.LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECT").Text;
                }
                else
                {
                    i_txtSelect.text = tangent.gamelib.localization.LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECTED").Text;
                }

                i_btnSelect.interactable = isSelectable;
                i_btnSelect.gameObject.SetActive(true);
                i_btnBuy.gameObject.SetActive(false);
            }
            else
            {
                i_btnSelect.gameObject.SetActive(false);
                i_btnBuy.gameObject.SetActive(true);
            }
        }

        private void SelectCurrentWing(int _selectedWingID)
        {
            // After equipping, the buttons are refreshed, so the select button switches to its
            // disabled "selected" state.
            MyInfo.Instance.ChangeVehicle(_selectedWingID);
            SetStateButton();
        }

        private int VehicleDisplayOrderSorter(tangent.tomrun.data.VehicleData _data1, tangent.tomrun.data.VehicleData _data2)
        {
            // Ascending ID order; this fixes the display order built in Init.
            return _data1.ID.CompareTo(_data2.ID);
        }

        private void OnChange_DisplayVehicleFromVehicleList(int _selectedIndex)
        {
            // Handler attached in Init to i_wingManager's selection change; the received int is
            // passed on as a vehicle ID.
            OnChange_DisplayWing(_selectedIndex);
        }

        public void OnChange_DisplayOption(int _selectedOptionIndex)
        {
            // First a state is chosen from ownership, the option index and the payment type; then
            // that state sets the label text, the button's interactivity and the price layout.
            m_nCurrentDisplayOptionIndex = _selectedOptionIndex;

            string strButtonAction = string.Empty;
            RectTransform PriceRT = i_txtWingPrice.GetComponent<RectTransform>();

            bool isButtonInteractable = true;

            int vehicleId = m_nCurrentDisplayWingID;

            VehicleState vehicleState = VehicleInventory.Instance.GetVehicleState(vehicleId);
            VehicleData vehicleData = VehicleDataManager.Instance.GetVehicleData(vehicleId);
            VehicleOptionData optionData = vehicleData.GetOption();

            if (VehicleInventory.Instance.HasVehicle(vehicleId) == true)
            {
                // For an owned vehicle, option 0 is the base: SELECTED if it is the equipped
                // vehicle, otherwise SELECT.
                if (m_nCurrentDisplayOptionIndex == 0)
                {
                    if (MyInfo.Instance.CurrentVehicleID == vehicleId)
                    {
                        m_selectBtnState = SELECTBUTTON_STATE.SELECTED;
                    }
                    else
                    {
                        m_selectBtnState = SELECTBUTTON_STATE.SELECT;
                    }
                }
                else
                {
                    // Other options toggle between TURNOFF and TURNON once owned; an unowned
                    // option needs a purchase, shown as BUY_FACEBOOK when its payment type is
                    // T_LOGIN_FACEBOOK and as BUY otherwise.
                    if (vehicleState.HasOption(m_nCurrentDisplayOptionIndex) == true)
                    {
                        if (vehicleState.IsOptionActivated(m_nCurrentDisplayOptionIndex) == true)
                        {
                            m_selectBtnState = SELECTBUTTON_STATE.TURNOFF;
                        }
                        else
                        {
                            m_selectBtnState = SELECTBUTTON_STATE.TURNON;
                        }
                    }
                    else
                    {
                        if (optionData.PaymentType == item.ITEM_PREDEFINED_ID.T_LOGIN_FACEBOOK)
                        {
                            m_selectBtnState = SELECTBUTTON_STATE.BUY_FACEBOOK;
                        }
                        else
                        {
                            m_selectBtnState = SELECTBUTTON_STATE.BUY;
                        }
                    }
                }
            }
            else
            {
                // For an unowned vehicle only option 0 can be bought; any higher option index
                // gives UNLOCK_FIRST.
                if (m_nCurrentDisplayOptionIndex == 0)
                {
                    if (optionData.PaymentType == item.ITEM_PREDEFINED_ID.T_LOGIN_FACEBOOK)
                    {
                        m_selectBtnState = SELECTBUTTON_STATE.BUY_FACEBOOK;
                    }
                    else
                    {
                        m_selectBtnState = SELECTBUTTON_STATE.BUY;
                    }
                }
                else
                {
                    m_selectBtnState = SELECTBUTTON_STATE.UNLOCK_FIRST;
                }
            }

            // Only SELECTED and UNLOCK_FIRST disable the button. BUY puts the price into the
            // localized format: a format of "Buy {0}" with price 300 gives "Buy 300".
            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECTED:
                    {
                        strButtonAction = tangent.gamelib.localization.LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECTED").Text;
                        isButtonInteractable = false;
                        break;
                    }
                case SELECTBUTTON_STATE.SELECT:
                    {
                        strButtonAction = tangent.gamelib.localization.LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECT").Text;
                        break;
                    }
                case SELECTBUTTON_STATE.TURNOFF:
                    {
                        strButtonAction = "TurnOff";
                        break;
                    }
                case SELECTBUTTON_STATE.TURNON:
                    {
                        strButtonAction = "TurnOn";
                        break;
                    }
                case SELECTBUTTON_STATE.BUY_FACEBOOK:
                    {
                        strButtonAction = tangent.gamelib.localization.LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_LOGIN").Text;
                        break;
                    }
                case SELECTBUTTON_STATE.BUY:
                    {
                        string strLocalizeButtonText = tangent.gamelib.localization.LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_PRICE_FORMAT").Text;
                        strButtonAction = string.Format(strLocalizeButtonText, optionData.Price);
                        break;
                    }
                case SELECTBUTTON_STATE.UNLOCK_FIRST:
                    {
                        strButtonAction = "UnlockFirst";
                        isButtonInteractable = false;
                        break;
                    }
            }

            // Non-purchase states hide the payment icon and set the label's left offset to 40;
            // purchase states show the icon for the option's payment type and use 100 to leave
            // room for it.
            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECT:
                case SELECTBUTTON_STATE.SELECTED:
                case SELECTBUTTON_STATE.TURNOFF:
                case SELECTBUTTON_STATE.TURNON:
                case SELECTBUTTON_STATE.UNLOCK_FIRST:
                    i_imgWingPaymentIcon.gameObject.SetActive(false);
                    i_txtWingPrice.GetComponent<RectTransform>().offsetMin = new Vector2(40, PriceRT.offsetMin.y);
                    break;
                case SELECTBUTTON_STATE.BUY:
                case SELECTBUTTON_STATE.BUY_FACEBOOK:
                    i_imgWingPaymentIcon.gameObject.SetActive(true);
                    i_imgWingPaymentIcon.sprite = resource.ResourceManager.Instance.GetIcon((int)optionData.PaymentType);
                    i_txtWingPrice.GetComponent<RectTransform>().offsetMin = new Vector2(100, PriceRT.offsetMin.y);
                    break;
            }

            // The action text replaces the price written into this label by OnChange_DisplayWing.
            i_txtWingPrice.text = strButtonAction;
            i_btnSelect.interactable = isButtonInteractable;

            GameObject modelObj = null;
            if (m_wingModels.TryGetValue(VehicleDataManager.VehicleIDString(vehicleId), out modelObj) == true)
            {
                GameObject go = m_wingItemObjs[vehicleId];
                if (go != null)
                {
                    CenterSelectItem targetItem = go.GetComponent<CenterSelectItem>();
                }
            }
        }

        public override void Close()
        {
            // Forces the list back to the equipped vehicle, so a vehicle that was browsed but not
            // chosen is not left centered for the next open.
            i_wingList.SelectWingForce(MyInfo.Instance.CurrentVehicleID);

            StopAllCoroutines();

            // Undoes the subscriptions made in OnOpen before the models are released.
            resource.ResourceManager.Instance.OnVehicleModelAcquired -= OnWingModelAcquired;
            resource.ResourceManager.Instance.OnVehicleModelReleased -= OnWingModelReleased;

            ReleaseVehicleModels();

            base.Close();
        }

        private void ReleaseVehicleModels()
        {
            // Every model in the map is returned to ResourceManager and the map is nulled, so a
            // second call does nothing.
            if (m_wingModels != null)
            {
                foreach (var item in m_wingModels.Values)
                {
                    resource.ResourceManager.Instance.ReleaseCharacterModel(this, item);
                }
                m_wingModels = null;
            }
        }

        private void OnWingModelAcquired(object _requester, GameObject _model)
        {

        }

        private void OnWingModelReleased(object _requester, GameObject _model)
        {
            // A model release by a CurtainCall, as opposed to this tab, causes the model of the
            // currently shown vehicle to be acquired and attached again.
            if (_requester != this &&
                _requester is popup.CurtainCall)
            {
                InitWing(m_nCurrentDisplayWingID);
            }
        }

        private void InitWing(int nWingID)
        {
            // Acquires the option-0 model and resets its local rotation and position. Vehicle 0 is
            // scaled to 1.6 and every other vehicle to 1.3.
            GameObject targetWingObj = m_wingItemObjs[nWingID];
            if (targetWingObj != null)
            {
                GameObject WingObject = resource.ResourceManager.Instance.AcquireUIVehicleModel(this, nWingID, 0);

                if (WingObject != null)
                {
                    Quaternion rot = new Quaternion();
                    rot.eulerAngles = Vector3.zero;
                    WingObject.transform.localRotation = rot;
                    WingObject.transform.localPosition = Vector3.zero;

                    if (nWingID == 0)
                        WingObject.transform.localScale = new Vector3(1.6f, 1.6f, 1.6f);
                    else
                        WingObject.transform.localScale = new Vector3(1.3f, 1.3f, 1.3f);

                    // The model is recorded under its ID string so ReleaseVehicleModels can return
                    // it later. It is parented under the first child of the item's rotation
                    // controller, and passing false keeps the local values just set.
                    m_wingModels[VehicleDataManager.VehicleIDString(nWingID)] = WingObject;
                    CenterSelectItem targetItem = targetWingObj.GetComponent<CenterSelectItem>();
                    WingObject.transform.SetParent(targetItem.i_rtfmRotController.GetChild(0).transform, false);
                    WingObject.SetActive(true);
                }
                else
                {
                    TLog.Log("WingModel is null");
                }
            }
        }

        protected override void OnOpen()
        {
            TLog.Log("Open TabSelectWing");

            // The item list is built only on the first open; later opens reuse it.
            if (!m_bInit)
            {
                Init();
                m_bInit = true;
            }

            // These subscriptions are removed in Close. Models left from an earlier open are
            // released before a new map is started.
            resource.ResourceManager.Instance.OnVehicleModelAcquired += OnWingModelAcquired;
            resource.ResourceManager.Instance.OnVehicleModelReleased += OnWingModelReleased;
            ReleaseVehicleModels();
            m_wingModels = new Dictionary<string, GameObject>();
            // For each vehicle that has a list item and whose model acquisition returns an object,
            // InitWing attaches a model.
            foreach (var item in VehicleDataManager.Instance.GetVehicleDataList())
            {
                GameObject targetWingObj = m_wingItemObjs[item.ID];

                if (targetWingObj != null)
                {
                    GameObject WingModel = resource.ResourceManager.Instance.AcquireUIVehicleModel(this, item.ID, 0);

                    if (WingModel != null)
                    {
                        InitWing(item.ID);
                    }
                }
            }
        }
    } //TabSelectWing
}

/*
 * Runs the vehicle tab of the character setting screen. A centered-selection carousel lists every
 * vehicle sorted by ID, and a parallel array maps each carousel index to its vehicle ID. Choosing
 * a carousel item or an option button goes through OnChange_DisplayVehicle and
 * OnChange_DisplayOption. These compute a button state from ownership, the equipped vehicle and
 * the option state, then set the button's label, icon and interactivity; OnClick_Select later acts
 * on that stored state. Each open acquires one UI model per vehicle under its carousel item, Close
 * releases them, and a nested animator ticked every frame by a coroutine spins the selected model
 * and returns earlier ones to a rest angle.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.ui.popup;
using tangent.tomrun.resource;
using tangent.gamelib.localization;

namespace tangent.tomrun.ui.lobby.character_setting
{
    
    public class TabSelectVehicle : TabWindow
    {
        public HScrollPanelManager_CenterSelect i_objVehicleList;
        public GameObject i_objVehicleItem;

        public Text i_txtVehicleName;
        public Image i_imgVehiclePaymentIcon;
        public Text i_txtVehiclePrice;
        public Button i_btnSelect;

        public VehicleOptionList i_objOptionList;

        /// <summary>
        /// Action the select button performs. OnChange_DisplayOption chooses it and OnClick_Select
        /// consumes it; SELECTED, BUY_FACEBOOK and UNLOCK_FIRST have no case in OnClick_Select, so
        /// pressing the button in those states does nothing.
        /// </summary>
        private enum SELECTBUTTON_STATE
        {
            SELECT,
            SELECTED,
            TURNOFF,
            TURNON,
            BUY,
            BUY_FACEBOOK,
            UNLOCK_FIRST
        }

        private VehicleAnimator m_vehicleAnimator = new VehicleAnimator();

        private SELECTBUTTON_STATE m_selectBtnState;

        /// <summary>
        /// Carousel index, not vehicle ID; m_arrVehicleIDByDiaplsyIndex converts it.
        /// </summary>
        private int m_nCurrentDisplayVehicleIndex;
        private int m_nCurrentDisplayOptionIndex;

        private int m_oldCostumeID = -1;
        
        /// <summary>
        /// Keyed by VehicleDataManager.VehicleIDString, refilled on each open and set to null on
        /// release.
        /// </summary>
        private Dictionary<string, GameObject> m_vehicleModels;
        /// <summary>
        /// Carousel item per vehicle ID, built once in Init and kept across opens.
        /// </summary>
        private Dictionary<int, GameObject> m_vehicleItemObjs;
        
        /// <summary>
        /// Guards Init, so the carousel items are created and the selection handler is subscribed
        /// only once per instance.
        /// </summary>
        private bool m_bInit;
        private int[] m_arrVehicleIDByDiaplsyIndex;

        public TabSelectVehicle()
        {
            
        }

        /// <summary>
        /// Builds the carousel once. The list is sorted by ascending ID, so IDs 3, 1, 2 become
        /// display indexes 0, 1, 2 holding 1, 2, 3; this order fixes both the ID array and the
        /// order of items in the carousel.
        /// </summary>
        private void Init()
        {
            VehicleData[] VehicleList = VehicleDataManager.Instance.GetVehicleDataList();
            Array.Sort(VehicleList, VehicleDisplayOrderSorter);

            m_arrVehicleIDByDiaplsyIndex = new int[VehicleList.Length];
            m_vehicleItemObjs = new Dictionary<int, GameObject>();
            for (int i1 = 0; i1 < VehicleList.Length; i1++)
            {
                m_arrVehicleIDByDiaplsyIndex[i1] = VehicleList[i1].ID;
            }

            //Init UI

            i_objVehicleList.RemoveAll();
            for (int i1 = 0; i1 < VehicleList.Length; i1++)
            {
                VehicleData vdata = VehicleDataManager.Instance.GetVehicleData(m_arrVehicleIDByDiaplsyIndex[i1]);
                GameObject objItem = GameObject.Instantiate(i_objVehicleItem);

                m_vehicleItemObjs[m_arrVehicleIDByDiaplsyIndex[i1]] = objItem;

                i_objVehicleList.AddItem(objItem);
            }

            // Subscribed here rather than in OnOpen because Init runs once; adding the delegate on
            // every open would call the handler several times per change.
            i_objVehicleList.OnChangeSelectedEventHandler += this.OnChange_DisplayVehicleFromVehicleList;
            
            i_objOptionList.Initialize(this);
        }

        /// <summary>
        /// Acts on the state computed by the last OnChange_DisplayOption call for the vehicle and
        /// option currently shown.
        /// </summary>
        public void OnClick_Select()
        {
            int nVehicleID = m_arrVehicleIDByDiaplsyIndex[m_nCurrentDisplayVehicleIndex];
            VehicleState vehicleState = VehicleInventory.Instance.GetVehicleState(nVehicleID);
            VehicleData vehicleData = VehicleDataManager.Instance.GetVehicleData(nVehicleID);

            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECT:
                    // Ownership is checked again before equipping. The display is then refreshed
                    // at option 0, so the button turns to SELECTED.
                    if (VehicleInventory.Instance.HasVehicle(nVehicleID))
                    {
                        MyInfo.Instance.ChangeVehicle(nVehicleID);
                        OnChange_DisplayVehicle(m_nCurrentDisplayVehicleIndex, 0);
                    }
                    break;

                case SELECTBUTTON_STATE.TURNOFF:
                    // Toggling and then redisplaying the same option recomputes the state, so
                    // TURNOFF becomes TURNON and the reverse.
                    VehicleInventory.Instance.SetVehicleOptionActive(nVehicleID, m_nCurrentDisplayOptionIndex, false);
                    OnChange_DisplayVehicle(m_nCurrentDisplayVehicleIndex, m_nCurrentDisplayOptionIndex);
                    break;

                case SELECTBUTTON_STATE.TURNON:
                    VehicleInventory.Instance.SetVehicleOptionActive(nVehicleID, m_nCurrentDisplayOptionIndex, true);
                    OnChange_DisplayVehicle(m_nCurrentDisplayVehicleIndex, m_nCurrentDisplayOptionIndex);
                    break;

                case SELECTBUTTON_STATE.BUY:
                    VehicleData vdata = VehicleDataManager.Instance.GetVehicleData(nVehicleID);
                    VehicleOptionData option = vdata.GetOption();
                    // Only SUCCESS changes anything: the bought vehicle is equipped and the
                    // display is refreshed. The failure results leave the button and the data as
                    // they were, with no message.
                    switch (ProductDataManager.Instance.BuyVehicle(nVehicleID, m_nCurrentDisplayOptionIndex))
                    {
                        case BUY_RESULT_TYPE.SUCCESS:
                            MyInfo.Instance.ChangeVehicle(nVehicleID);
                            OnChange_DisplayVehicle(m_nCurrentDisplayVehicleIndex, m_nCurrentDisplayOptionIndex);
                            break;

                        case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN:
                            break;

                        case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY:
                            break;
                        case BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT:
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Ascending by ID; equal IDs compare as 0.
        /// </summary>
        private int VehicleDisplayOrderSorter(VehicleData _data1, VehicleData _data2)
        {
            return _data1.ID.CompareTo(_data2.ID);
        }

        /// <summary>
        /// Carousel callback; a carousel change always resets the option to 0.
        /// </summary>
        private void OnChange_DisplayVehicleFromVehicleList(int _selectedIndex)
        {
            OnChange_DisplayVehicle(_selectedIndex);
        }

        private void OnChange_DisplayVehicle(int _selectedIndex, int _selectedOptionIndex=0)
        {
            m_nCurrentDisplayVehicleIndex = _selectedIndex;

            int nVehicleID = m_arrVehicleIDByDiaplsyIndex[m_nCurrentDisplayVehicleIndex];
            VehicleData vdata = VehicleDataManager.Instance.GetVehicleData(nVehicleID);

            i_txtVehicleName.text = vdata.DisplayString;

            i_objOptionList.OnVehicleSelected(nVehicleID);

            OnChange_DisplayOption(_selectedOptionIndex);
        }

        /// <summary>
        /// Sets the button in three steps: a state, then the label and interactivity, then the
        /// payment icon and text offset. An owned vehicle at option 0 gives SELECTED if it is
        /// equipped, else SELECT. An owned vehicle at another option gives TURNOFF or TURNON for an
        /// owned option, by its active flag, and a purchase state otherwise. An unowned vehicle
        /// gives a purchase state at option 0 and UNLOCK_FIRST at any other option. A purchase
        /// state is BUY_FACEBOOK when the vehicle's option data has the Facebook login item as
        /// payment type, otherwise BUY.
        /// </summary>
        public void OnChange_DisplayOption(int _selectedOptionIndex)
        {
            m_nCurrentDisplayOptionIndex = _selectedOptionIndex;

            string strBtnText = string.Empty;
            RectTransform btnText = i_txtVehiclePrice.GetComponent<RectTransform>();
            bool bIntractable = true;

            int nVehicleID = m_arrVehicleIDByDiaplsyIndex[m_nCurrentDisplayVehicleIndex];
            VehicleState vehicleState = VehicleInventory.Instance.GetVehicleState(nVehicleID);
            VehicleData vehicleData = VehicleDataManager.Instance.GetVehicleData(nVehicleID);
            VehicleOptionData vehicleOptionData = vehicleData.GetOption();

            if (VehicleInventory.Instance.HasVehicle(nVehicleID))
            {

                if (m_nCurrentDisplayOptionIndex == 0)
                {
                    if (MyInfo.Instance.CurrentVehicleID == nVehicleID)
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
                    if (vehicleState.HasOption(m_nCurrentDisplayOptionIndex))
                    {
                        if (vehicleState.IsOptionActivated(m_nCurrentDisplayOptionIndex))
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
                        // Payment Type이 FACEBOOK이면 FACEBOOK상태로 표시해준다.
                        if (vehicleOptionData.PaymentType == ITEM_PREDEFINED_ID.T_LOGIN_FACEBOOK)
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
                if (m_nCurrentDisplayOptionIndex == 0)
                {
                    // Payment Type이 FACEBOOK이면 FACEBOOK상태로 표시해준다.
                    if (vehicleOptionData.PaymentType == ITEM_PREDEFINED_ID.T_LOGIN_FACEBOOK)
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


            // This first pass sets the label. The layout pass below sets the icon and the text's
            // offset.
            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECTED:
                    strBtnText = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECTED").Text;
                    bIntractable = false;
                    break;

                case SELECTBUTTON_STATE.SELECT:
                    strBtnText = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_SELECT").Text;
                    break;

                case SELECTBUTTON_STATE.TURNOFF:
                    strBtnText = "TurnOff";
                    break;

                case SELECTBUTTON_STATE.TURNON:
                    strBtnText = "TurnOn";
                    break;

                case SELECTBUTTON_STATE.BUY_FACEBOOK:
                    {
                        strBtnText = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_LOGIN").Text;
                    }
                    break;

                case SELECTBUTTON_STATE.BUY:
                    {
                        string strBuyFormat = LocalizationManager.Instance.GetPhrase("UI", "COSTUME_SELECT_PRICE_FORMAT").Text;
                        strBtnText = string.Format(strBuyFormat, vehicleOptionData.Price);
                    }
                    break;

                case SELECTBUTTON_STATE.UNLOCK_FIRST:
                    strBtnText = "UnlockFirst";
                    bIntractable = false;
                    break;

            }


            // Purchase states show the payment icon and move the label's left edge to 100 to make
            // room for it. Every other state hides the icon and uses 40. Only offsetMin.x changes;
            // y is kept from the current value.
            switch (m_selectBtnState)
            {
                case SELECTBUTTON_STATE.SELECT:
                case SELECTBUTTON_STATE.SELECTED:
                case SELECTBUTTON_STATE.TURNOFF:
                case SELECTBUTTON_STATE.TURNON:
                case SELECTBUTTON_STATE.UNLOCK_FIRST:
                    i_imgVehiclePaymentIcon.gameObject.SetActive(false);
                    i_txtVehiclePrice.GetComponent<RectTransform>().offsetMin = new Vector2(40, btnText.offsetMin.y); ;
                    break;

                case SELECTBUTTON_STATE.BUY:
                case SELECTBUTTON_STATE.BUY_FACEBOOK:
                    {
                        this.i_imgVehiclePaymentIcon.gameObject.SetActive(true);
                        this.i_imgVehiclePaymentIcon.sprite = ResourceManager.Instance.GetIcon((int)vehicleOptionData.PaymentType);
                        this.i_txtVehiclePrice.GetComponent<RectTransform>().offsetMin = new Vector2(100, btnText.offsetMin.y);
                    }
                    break;
            }

            i_txtVehiclePrice.text = strBtnText;
            // SELECTED and UNLOCK_FIRST leave the button disabled; every other state enables it.
            i_btnSelect.interactable = bIntractable;

            GameObject model = null;

            // Only a vehicle whose model was acquired on open becomes the animator's main target.
            // What turns is the first child of its item's rotation controller, the same parent the
            // model was placed under in OnOpen.
            if (m_vehicleModels.TryGetValue(VehicleDataManager.VehicleIDString(nVehicleID), out model))
            {
                GameObject item = m_vehicleItemObjs[nVehicleID];
                if (item != null)
                {
                    var centerItem = item.GetComponent<CenterSelectItem>();
                    m_vehicleAnimator.SetupMainTarget(centerItem.i_rtfmRotController.GetChild(0).transform);
                }
            }

            // Refreshed last, after OnVehicleSelected in OnChange_DisplayVehicle has set the
            // list's vehicle.
            i_objOptionList.OnOptionSelected(m_nCurrentDisplayOptionIndex);
        }

        /// <summary>
        /// Stops the animation coroutine and drops the animator's transform references before the
        /// models are released, then closes the tab.
        /// </summary>
        public override void Close()
        {
            StopAllCoroutines();
            m_vehicleAnimator.ClearAllTarget();
            m_vehicleAnimator.Pause();

            ReleaseVehicleModels();
            base.Close();
        }

        /// <summary>
        /// Returns each model to the resource manager with this tab as owner; setting the
        /// dictionary to null makes a second call do nothing.
        /// </summary>
        void ReleaseVehicleModels()
        {
            if (m_vehicleModels != null)
            {
                foreach (GameObject model in m_vehicleModels.Values)
                {
                    ResourceManager.Instance.ReleaseCharacterModel(this, model);
                }
                m_vehicleModels = null;
            }
        }

        /// <summary>
        /// Each open first releases any models still held, then acquires fresh ones.
        /// </summary>
        protected override void OnOpen()
        {
            Debug.Log("Open TabSelectVehicle");

            if (!this.m_bInit)
            {
                Init();
                this.m_bInit = true;
            }

            ReleaseVehicleModels();
            m_vehicleModels = new Dictionary<string, GameObject>();
            foreach (var vdata in VehicleDataManager.Instance.GetVehicleDataList())
            {
                GameObject item = m_vehicleItemObjs[vdata.ID];
                if (item != null)
                {
                    // Requests model variant 0 for each vehicle. A null result leaves that item
                    // empty and out of the dictionary, and OnChange_DisplayOption then skips the
                    // animator for that vehicle.
                    GameObject VehicleModel = ResourceManager.Instance.AcquireUIVehicleModel(this, vdata.ID, 0);
                    if (VehicleModel != null)
                    {
                        // Turned 270 degrees on X, then parented with worldPositionStays false, so
                        // this local rotation is kept relative to the item's rotation child.
                        var rot = new Quaternion(); rot.eulerAngles = new Vector3(270, 0, 0);
                        VehicleModel.transform.localRotation = rot;

                        m_vehicleModels[VehicleDataManager.VehicleIDString(vdata.ID)] = VehicleModel;

                        var center_Item = item.GetComponent<CenterSelectItem>();
                        VehicleModel.transform.SetParent(center_Item.i_rtfmRotController.GetChild(0).transform, false);

                        VehicleModel.SetActive(true);
                    }
                }
            }
            
            // Targets from a previous open are cleared before play resumes, so the next
            // SetupMainTarget does not demote a stale transform.
            m_vehicleAnimator.ClearAllTarget();
            m_vehicleAnimator.Play();

            // Selects the equipped vehicle's display index; Array.IndexOf returns -1 if the
            // equipped ID is not in the array.
            i_objVehicleList.SelectItemForce(Array.IndexOf(m_arrVehicleIDByDiaplsyIndex, MyInfo.Instance.CurrentVehicleID));
            // Runs until StopAllCoroutines in Close.
            StartCoroutine(PlayVehicleAnimation());
        }

        /// <summary>
        /// Ticks the animator once per frame; yield return null resumes on the next frame.
        /// </summary>
        IEnumerator PlayVehicleAnimation()
        {
            while (true)
            {
                m_vehicleAnimator.Update();
                yield return null;
            }
        }

        /// <summary>
        /// Spins the main target forward and turns former main targets back to a rest yaw. Speeds
        /// are in degrees per second, because Update multiplies them by Time.deltaTime: 100 at 60
        /// fps is about 1.67 degrees per frame.
        /// </summary>
        private class VehicleAnimator
        {
            /// <summary>
            /// World yaw at which a sub target counts as back at rest, within ANGLE_EPSILON on
            /// either side.
            /// </summary>
            const float ANGLE_STOPPED = 225f;
            const float ANGLE_EPSILON = 2f;
            const float ANGLE_MAIN_TARGET_ROTATION_PER_TICK = 100f;
            const float ANGLE_SUB_TARGET_ROTATION_PER_TICK = 100f;

            private Transform m_trfMainTarget;
            private bool m_isPlaying = true;
            /// <summary>
            /// Maps each transform to its signed speed; it holds the main target and every sub
            /// target still turning.
            /// </summary>
            private Dictionary<Transform, float> m_trfAllTargetList = new Dictionary<Transform, float>();
            /// <summary>
            /// Sub targets that reached rest this tick. They are removed after the loop, because
            /// removing from a dictionary while enumerating its keys throws.
            /// </summary>
            private HashSet<Transform> m_trfCompletedSubTargetList = new HashSet<Transform>();

            public void Update()
            {
                // Does nothing while paused or when there are no targets.
                if (m_trfAllTargetList.Keys.Count > 0 && m_isPlaying)
                {
                    // Rotating
                    foreach (var trf in m_trfAllTargetList.Keys)
                    {
                        trf.Rotate(0, Time.deltaTime * m_trfAllTargetList[trf], 0); 
                        if(trf != m_trfMainTarget)
                        {
                            // Only sub targets are stopped; the main target keeps spinning at any
                            // angle.
                            if (Math.Abs(trf.rotation.eulerAngles.y - ANGLE_STOPPED) < ANGLE_EPSILON)
                            {
                                m_trfCompletedSubTargetList.Add(trf);
                            }
                        }              
                    }
                    // Stopping sub target
                    if (m_trfCompletedSubTargetList.Count > 0)
                    {
                        foreach(var subTrf in m_trfCompletedSubTargetList)
                        {
                            m_trfAllTargetList.Remove(subTrf);
                        }
                        m_trfCompletedSubTargetList.Clear();
                    }
                }
            }

            public void Pause()
            {
                m_isPlaying = false;
            }
            public void Play()
            {
                m_isPlaying = true;
            }

            /// <summary>
            /// Also clears the main target, so the next SetupMainTarget has nothing to demote.
            /// </summary>
            public void ClearAllTarget()
            {
                m_trfMainTarget = null;
                m_trfAllTargetList.Clear();
                m_trfCompletedSubTargetList.Clear();
            }

            /// <summary>
            /// Demotes the current main target to a sub target, turning in the direction that
            /// reaches 225 degrees within half a turn. A yaw of 50 turns forward 175 degrees; a yaw
            /// of 300 turns back 75; a yaw of 10 turns back through 0 for 145. The new target then
            /// gets the main speed, which also brings it back if it was still returning as a sub
            /// target. Passing the current main target again leaves it at the main speed.
            /// </summary>
            public void SetupMainTarget(Transform _trfTarget)
            {
                if (m_trfMainTarget != null)
                {
                    if (m_trfMainTarget.rotation.eulerAngles.y < ANGLE_STOPPED && m_trfMainTarget.rotation.eulerAngles.y > 45f)
                    {
                        m_trfAllTargetList[m_trfMainTarget] = ANGLE_SUB_TARGET_ROTATION_PER_TICK;
                    }
                    else
                    {
                        m_trfAllTargetList[m_trfMainTarget] = -ANGLE_SUB_TARGET_ROTATION_PER_TICK;
                    }
                }
                m_trfMainTarget = _trfTarget;
                
                if(m_trfAllTargetList.ContainsKey(m_trfMainTarget))
                {
                    m_trfAllTargetList[m_trfMainTarget] = ANGLE_MAIN_TARGET_ROTATION_PER_TICK;
                }
                else
                {
                    m_trfAllTargetList[_trfTarget] = ANGLE_MAIN_TARGET_ROTATION_PER_TICK;
                }
            }
        }
    }
}

/*
 * Holds a panel with three fill-gauge images for the score booster, mega head start and ride-time
 * booster items. Awake subscribes to the running start, pause and resume events and to inventory
 * consume events for those three items, and OnDestroy removes the same listeners. A GaugeData maps
 * a use count to a target fill value from an inspector array, and Play_FillGauge animates an image
 * toward that target. Open shows the panel and a timer hides it again after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using tangent.tomrun.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.game.running
{
    public class BoosterGauge : MonoBehaviour
    {
        #region 인스펙터 연결 변수
        /// <summary>
        /// Fill speed in fill units per second, used by Play_FillGauge.
        /// </summary>
        public float i_fFillAnglePerSecond;

        public Image i_imgScoreBoosterGaugeBar;
        /// <summary>
        /// Indexed by use count: entry 0 is the start value and entry n the target after n uses;
        /// values are written straight to Image.fillAmount.
        /// </summary>
        public float[] i_afAngle_ScoreBoosterGaugeBar;
        public Image i_imgMegaHeadStartGaugeBar;
        public float[] i_afAngle_MegaHeadStartGaugeBar;
        public Image i_imgRideTimeBoosterGaugeBar;
        public float[] i_afAngle_RideTimeBoosterGaugeBar;
        #endregion

        #region 속성
        bool m_bOpen;

        int m_nScoreBoosterCount;
        int m_nMegaHeadStartCount;
        int m_nRideTimeBoosterCount;

        class GaugeData
        {
            #region 속성
            Image m_imgGaugeBar;

            int m_nCount;
            float m_fTargetAngle;

            float[] m_afAngle;
            #endregion

            #region 생성자
            public GaugeData(Image imgGaugeBar, float[] afAngle)
            {
                m_imgGaugeBar = imgGaugeBar;
                m_afAngle = afAngle;

                m_nCount = 0;
                UpdateTargetInfo();
            }
            #endregion

            #region 공개 메서드
            public void AddOne()
            {
                ++m_nCount;
                UpdateTargetInfo();
            }
            #endregion

            #region 내부 메서드
            /// <summary>
            /// A count at or past the array length throws, e.g. a 4-entry array supports three
            /// AddOne calls, and an empty array already fails in the constructor.
            /// </summary>
            void UpdateTargetInfo()
            {
                m_fTargetAngle = m_afAngle[m_nCount];
            }
            #endregion

            #region 속성 반환자
            public Image GaugeBarImage { get { return m_imgGaugeBar; } }
            public float TargetAngle { get { return m_fTargetAngle; } }
            public float StartAngle { get { return m_afAngle[0]; } }
            #endregion
        }

        GaugeData m_objGaugeDataForScoreBooster;
        GaugeData m_objGaugeDataForMegaHeadStart;
        GaugeData m_objGaugeDataForRideTimeBooster;
        #endregion

        #region 유니티 메서드
        private void Awake()
        {
            GameUIManager.OnStartRunning += OnStartRunning;
            GameUIManager.OnPauseRunning += OnPauseRunning;
            GameUIManager.OnResumeRunning += OnResumeRunning;
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, OnUseScoreBooster);
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, OnUseMegaHeadStart);
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, OnUseRideTimeBooster);
        }

        /// <summary>
        /// Each removal mirrors a subscription made in Awake, so the static and inventory events
        /// stop referring to this destroyed component.
        /// </summary>
        private void OnDestroy()
        {
            GameUIManager.OnStartRunning -= OnStartRunning;
            GameUIManager.OnPauseRunning -= OnPauseRunning;
            GameUIManager.OnResumeRunning -= OnResumeRunning;
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, OnUseScoreBooster);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, OnUseMegaHeadStart);
            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, OnUseRideTimeBooster);
        }
        #endregion

        #region 이벤트 핸들러
        public void OnStartRunning()
        {

        }
        public void OnPauseRunning()
        {

        }
        public void OnResumeRunning()
        {

        }

        public void OnUseScoreBooster(Item objItem, long lUseCount)
        {

        }

        public void OnUseMegaHeadStart(Item objItem, long lUseCount)
        {

        }

        public void OnUseRideTimeBooster(Item objItem, long lUseCount)
        {

        }
        #endregion


        #region 내부 메서드

        public void Reset()
        {
            Close();
            // init;
            m_nScoreBoosterCount = 0;
            m_nMegaHeadStartCount = 0;
            m_nRideTimeBoosterCount = 0;

            m_objGaugeDataForScoreBooster = null;
            m_objGaugeDataForMegaHeadStart = null;
            m_objGaugeDataForRideTimeBooster = null;

            i_imgScoreBoosterGaugeBar.fillAmount = 0;
            i_imgMegaHeadStartGaugeBar.fillAmount = 0;
            i_imgRideTimeBoosterGaugeBar.fillAmount = 0;
        }

        void Open()
        {
            // m_bOpen keeps a second Open from starting another close timer while the panel is up.
            if (!m_bOpen)
            {
                // Activation comes before StartCoroutine because a coroutine cannot be started on
                // an inactive object.
                gameObject.SetActive(true);
                m_bOpen = true;

                StartCoroutine(Play_WaitAndClose());
            }
        }

        void Close()
        {
            // Deactivating the object also stops its coroutines, so a pending close timer or gauge
            // fill ends here.
            gameObject.SetActive(false);
            m_bOpen = false;
        }

        IEnumerator Play_WaitAndClose()
        {
            yield return new WaitForSeconds(5.0f);
            Close();
        }

        IEnumerator Play_FillGauge(GaugeData objData)
        {
            yield return null;

            float fFillAmount = objData.StartAngle;
            while(true)
            {
                // Once the target is reached the outer loop idles one frame at a time, so a later
                // AddOne resumes filling from where it stopped; e.g. at 0.5 per second and 0.02 s
                // frames the fill rises 0.01 per frame, reaching a 0.33 target in 33 frames with
                // the last step clamped.
                while (objData.TargetAngle > fFillAmount)
                {
                    fFillAmount += (i_fFillAnglePerSecond * Time.deltaTime);

                    if (fFillAmount > objData.TargetAngle)
                    {
                        fFillAmount = objData.TargetAngle;
                    }

                    objData.GaugeBarImage.fillAmount = fFillAmount;
                    yield return null;
                }

                yield return null;
            }
        }
        #endregion
    }
}

/*
 * Drives the in-run HUD. It shows score, multiplier and coin counters whose background panels
 * resize to fit their text, plus a weekly event counter, timed item gauges, starting-point items
 * that slide in for a limited time, and a brief gold-pocket tap prompt. Running and
 * StartingPointItemList subscribe to static game events in Awake and unsubscribe in OnDestroy, so
 * counters refresh when data changes, and Open fills them with the current values.
 * StartingPointItemList creates one StartingPointItem per inventory starting-point item when a run
 * starts, animates them, and forwards pause and resume to each one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using tangent.gamelib;
using tangent.gamelib.localization;
using tangent.tomrun.item;
using tangent.tomrun.data;
using tangent.tomrun.ui.game;
using tangent.tomrun.ui.game.countdown;
using tangent.tomrun.ui.popup;

namespace tangent.tomrun.ui.game.running
{
    /// <summary>
    /// Reacts to game events for the running HUD. While open it sits on the BackButtonHandler
    /// stack, so the device back button pauses the game.
    /// </summary>
    public class Running : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        public GameObject i_objRunningUI;
        public GameObject i_objInputBlockForCountdown;

        // Score
        public RectTransform i_rtfmScoreMultiplier;
        public Text i_txtScoreMultiplier;
        public RectTransform i_rtfmScore;
        public Text i_txtScore;

        // Coin
        public RectTransform i_rtfmCoin;
        public Text i_txtCoin;

        public Text i_txtWeeklyEventItemCount;

        public InGameItemList i_objInGameItemList;
        public StartingPointItemList i_objStartingPointItemList;

        public BoosterGauge i_objBoosterGauge;


        public GameObject i_objGoldPocketTap;


        /// <summary>
        /// Set by OnTomDead and cleared by OnStartRunning and ContinueRunning; while it is true,
        /// pause requests are ignored.
        /// </summary>
        private bool m_bTomDead = false;


        /// <summary>
        /// OnDestroy removes each of these subscriptions again, so no static event keeps a
        /// reference to this instance after it is destroyed.
        /// </summary>
        private void Awake()
        {
            GameUIManager.OnStartRunning += this.OnStartRunning;
            Countdown.OnStartCountdown += this.OnStartResumeCountdown;
            Countdown.OnFinishCountdown += this.OnFinishResumeCountdown;
            GameUIManager.OnResumeRunning += this.OnResumeRunning;

            GameDataManager.OnChangeCoin += this.UpdateUI_Coin;
            GameDataManager.OnChangeScore += this.UpdateUI_Score;
            GameDataManager.OnChangeScoreMultiplier += this.UpdateUI_ScoreMultiplier;
            GameDataManager.OnObtainRunningItem_NeedTimeoutGauge += this.OnObtainRunningItem_NeedTimeoutGauge;
            GameDataManager.OnCancelRunningItem += this.OnCancelRunningItem;

            // 라이딩 사용 핸들러 등록
            Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_USE_RIDE, this.OnUseVehicle);

            WeeklyEventManager.Event_OnObtainWeeklyEventItem += this.UpdateUI_WeeklyEventItemCount;
            this.i_objInputBlockForCountdown.SetActive(false);
        }

        /// <summary>
        /// Mirrors Awake one for one; a handler added there but not removed here would keep calling
        /// into a destroyed object.
        /// </summary>
        void OnDestroy()
        {
            GameUIManager.OnStartRunning -= this.OnStartRunning;
            Countdown.OnStartCountdown -= this.OnStartResumeCountdown;
            Countdown.OnFinishCountdown -= this.OnFinishResumeCountdown;
            GameUIManager.OnResumeRunning -= this.OnResumeRunning;

            GameDataManager.OnChangeCoin -= this.UpdateUI_Coin;
            GameDataManager.OnChangeScore -= this.UpdateUI_Score;
            GameDataManager.OnChangeScoreMultiplier -= this.UpdateUI_ScoreMultiplier;
            GameDataManager.OnObtainRunningItem_NeedTimeoutGauge -= this.OnObtainRunningItem_NeedTimeoutGauge;
            GameDataManager.OnCancelRunningItem -= this.OnCancelRunningItem;

            Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_USE_RIDE, this.OnUseVehicle);

            WeeklyEventManager.Event_OnObtainWeeklyEventItem -= this.UpdateUI_WeeklyEventItemCount;
        }

        /// <summary>
        /// Clears the death flag and creates the starting-point entries. StartingPointItemList's
        /// own handler for the same event touches the entries only one frame later, so the order in
        /// which the two handlers run does not matter.
        /// </summary>
        public void OnStartRunning()
        {
            this.m_bTomDead = false;
            this.i_objStartingPointItemList.SetData();
        }

        public void OnStartResumeCountdown()
        {
        }

        public void OnFinishResumeCountdown()
        {
            this.i_objInputBlockForCountdown.SetActive(false);
        }

        /// <summary>
        /// Pops this receiver before hiding, so back presses no longer reach it; it must be paired
        /// with an earlier Open, which pushed it.
        /// </summary>
        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);
            i_objRunningUI.SetActive(false);
        }

        /// <summary>
        /// Pushes onto the back-button stack, clears both item lists and refreshes every counter
        /// from current data. The change events only report later changes, so without this the
        /// counters would show stale values.
        /// </summary>
        public void Open()
        {
            BackButtonHandler.Instance.Push(this);
            i_objRunningUI.SetActive(true);
            this.i_objInGameItemList.Reset();
            
            this.i_objStartingPointItemList.Reset();

            this.UpdateUI_ScoreMultiplier();
            this.UpdateUI_Score();
            this.UpdateUI_Coin();

            this.UpdateUI_WeeklyEventItemCount();
        }

        /// <summary>
        /// The back button behaves exactly like the pause button, including the dead-character
        /// check.
        /// </summary>
        public void OnClick_BackButton()
        {
            this.OnClick_Pause();
        }

        public void OnClick_Pause()
        {
            // After OnTomDead the run is stopped, so pausing stays unavailable until
            // ContinueRunning or a new run clears the flag.
            if (this.m_bTomDead)
            {
                return;
            }

            GameUIManager.Instance.OnClick_Pause();
        }

        public void OnResumeRunning()
        {

        }

        /// <summary>
        /// Sizes the multiplier panel as 36 units per character plus 52 fixed. A multiplier of 5
        /// formats as "05", giving 36 * 2 + 52 = 124; a multiplier of 123 gives "123" and a width
        /// of 160.
        /// </summary>
        private void UpdateUI_ScoreMultiplier()
        {
            string strScoreMultiplier = string.Format("{0:00}", GameDataManager.Instance.RunningData.ScoreMultiplier);
            this.i_txtScoreMultiplier.text = strScoreMultiplier;
            int nTextLength = strScoreMultiplier.Length;
            // Keeps the panel at least two characters wide.
            if (nTextLength < 2)
            {
                nTextLength = 2;
            }
            const int nTextWidth = 36;
            const int nBgStaticWidth = 52;
            float fSizeX = nTextWidth * nTextLength + nBgStaticWidth;
            this.i_rtfmScoreMultiplier.sizeDelta = new Vector2(fSizeX, this.i_rtfmScoreMultiplier.sizeDelta.y);
        }

        /// <summary>
        /// Uses 23 units per character plus 42 fixed, so a score of 1234 (four characters) gives 23
        /// * 4 + 42 = 134. Only the width changes; the height is kept.
        /// </summary>
        private void UpdateUI_Score()
        {
            string strScore = GameDataManager.Instance.RunningData.Score.ToString();
            this.i_txtScore.text = strScore;
            int nTextLength = strScore.Length;
            const int nTextWidth = 23;
            const int nBgStaticWidth = 38 + 4;
            float fSizeX = nTextWidth * nTextLength + nBgStaticWidth;
            this.i_rtfmScore.sizeDelta = new Vector2(fSizeX, this.i_rtfmScore.sizeDelta.y);
        }

        /// <summary>
        /// Timed items get a gauge with zero cooldown and -1 passed as the count, unlike the
        /// vehicle entry, which passes its inventory count.
        /// </summary>
        public void OnObtainRunningItem_NeedTimeoutGauge(int nID, float fDuration)
        {
            this.i_objInGameItemList.AddItem(nID, fDuration, 0f, -1);
        }

        public void OnCancelRunningItem(int nID)
        {
            this.i_objInGameItemList.CancelItem(nID);
        }

        /// <summary>
        /// Runs when the inventory reports a CONSUME of the ride item. Duration and cooldown come
        /// from the run data, and the count is read from the inventory at the moment this handler
        /// runs.
        /// </summary>
        public void OnUseVehicle(Item objItem, long lUseCount)
        {
            float fDuration = GameDataManager.Instance.RunningData.RideTime;
            float fCooltime = GameDataManager.Instance.RunningData.RideCooltime;
            long nItemCount = Inventory.Instance.GetItem(ITEM_PREDEFINED_ID.T_USE_RIDE).Count;
            this.i_objInGameItemList.AddItem(ITEM_PREDEFINED_ID.T_USE_RIDE, fDuration, fCooltime, nItemCount);
        }

        public void UseDisableVehicle()
        {
            // OnUseVehicle()과 동일. 하지만 아이템 사용량을 즉시 감소시키지 않는 부분만 다름.
            float fDuration = GameDataManager.Instance.RunningData.RideTime;
            float fCooltime = GameDataManager.Instance.RunningData.RideCooltime;
            long nItemCount = Inventory.Instance.GetItem(ITEM_PREDEFINED_ID.T_USE_RIDE).Count;
            this.i_objInGameItemList.AddDisableItem(ITEM_PREDEFINED_ID.T_USE_RIDE, fDuration, fCooltime, nItemCount);
        }

        public void OnExpireRunningItem()
        {

        }

        /// <summary>
        /// Same sizing rule as the score but with a 61-unit fixed part, so a coin total of 57 gives
        /// 23 * 2 + 61 = 107.
        /// </summary>
        public void UpdateUI_Coin()
        {
            string strCoin = GameDataManager.Instance.RunningData.Coin.ToString();
            this.i_txtCoin.text = strCoin;
            int nTextLength = strCoin.Length;
            const int nTextWidth = 23;
            const int nBgStaticWidth = 38 + 22 + 1;
            float fSizeX = nTextWidth * nTextLength + nBgStaticWidth;
            this.i_rtfmCoin.sizeDelta = new Vector2(fSizeX, this.i_rtfmCoin.sizeDelta.y);
        }

        public void UpdateUI_WeeklyEventItemCount()
        {
            // Shows obtained over target, for example "3/10".
            this.i_txtWeeklyEventItemCount.text = string.Format("{0}/{1}", WeeklyEventManager.Instance.ObtainItemCount, WeeklyEventManager.Instance.TargetItemCount);
        }

        /// <summary>
        /// Sets the death flag first, so any later pause request is ignored, then stops the item
        /// timers and clears the starting-point items.
        /// </summary>
        public void OnTomDead()
        {
            this.m_bTomDead = true;
            this.StopRunning();
        }

        private void StopRunning()
        {
            i_objInGameItemList.OnPause_Running();
            // The starting-point entries are removed here, and ContinueRunning does not create
            // them again.
            i_objStartingPointItemList.Reset();
        }

        /// <summary>
        /// Clears the death flag and resumes the item timers that StopRunning paused.
        /// </summary>
        public void ContinueRunning()
        {
            this.m_bTomDead = false;
            i_objInGameItemList.OnResume_Running();
        }

        public void OnStartGoldPocket()
        {
            // Each call starts its own coroutine. A second call within two seconds shows the
            // prompt again, but the first coroutine still hides it at its own two-second mark.
            StartCoroutine(this.AniGoldPocketTap());
        }

        IEnumerator AniGoldPocketTap()
        {
            this.i_objGoldPocketTap.SetActive(true);
            // WaitForSeconds uses scaled time, so changing Time.timeScale changes how long the
            // prompt stays visible.
            yield return new WaitForSeconds(2.0f);
            this.i_objGoldPocketTap.SetActive(false);
        }
    }



    /// <summary>
    /// One starting-point item button. Show slides it from the left X to the right X, waits, then
    /// slides it back; using it up early slides it back at once. The tween and wait helpers receive
    /// this object as their INeedPauseState.
    /// </summary>
    public class StartingPointItem : MonoBehaviour, INeedPauseState
    {
        public Button i_btnUse;

        public Image i_imgIcon;

        public Text i_txtCount;


        /// <summary>
        /// Anchored X positions for the hidden and shown states, set by Init.
        /// </summary>
        private float m_fLeft_X;

        private float m_fRight_X;

        /// <summary>
        /// Seconds for each slide, and for the stay at the right side.
        /// </summary>
        private float m_fMoveTime;

        private float m_fWaitTime;


        private bool m_bPause = false;


        private Item m_objGameItem;

        /// <summary>
        /// Uses made since Init, compared against the item's StartingPointConsumeLimit.
        /// </summary>
        private int m_nUseCount = 0;


        /// <summary>
        /// Resets the use counter, so each Init allows uses up to the limit again; the positions
        /// and timings come from the owning list.
        /// </summary>
        public void Init(Item objGameItem, float fLeft_X, float fRight_X, float fMovetime, float fWiatTime)
        {
            this.m_objGameItem = objGameItem;

            this.i_imgIcon.sprite = objGameItem.IconSprite;
            this.m_nUseCount = 0;

            this.m_fLeft_X = fLeft_X;
            this.m_fRight_X = fRight_X;
            this.m_fMoveTime = fMovetime;
            this.m_fWaitTime = fWiatTime;

            this.UpdateUI_RemainCount();
        }

        void UpdateUI_RemainCount()
        {
            this.i_txtCount.text = this.m_objGameItem.Count.ToString();
        }

        /// <summary>
        /// Consumes one unit, refreshes the count, and slides the entry out once the per-run limit
        /// or the stock runs out. With a limit of 2, the first tap leaves it shown and the second
        /// starts Play_MoveLeft.
        /// </summary>
        public void OnClick_Use()
        {
            Inventory.Instance.ConsumeItem(this.m_objGameItem, 1L);
            this.UpdateUI_RemainCount();

            ++this.m_nUseCount;
            if (this.m_nUseCount >= this.m_objGameItem.StartingPointConsumeLimit || this.m_objGameItem.Count == 0)
            {
                StartCoroutine(Play_MoveLeft());
            }
        }


        /// <summary>
        /// Clears the pause flag so one left over from an earlier pause does not hold the new
        /// slide.
        /// </summary>
        public void Show()
        {
            this.m_bPause = false;
            StartCoroutine(Play_MoveRight());
        }

        public void Pause()
        {
            this.m_bPause = true;
        }

        public void Resume()
        {
            this.m_bPause = false;
        }

        public bool IsPause()
        {
            return this.m_bPause;
        }



        /// <summary>
        /// Snaps to the left X first, so every Show starts off to the side whatever the current
        /// position.
        /// </summary>
        IEnumerator Play_MoveRight()
        {
            RectTransform rtfmTarget = this.GetComponent<RectTransform>();
            rtfmTarget.anchoredPosition = new Vector2(this.m_fLeft_X, rtfmTarget.anchoredPosition.y);

            Vector2 vtTargetPosition = new Vector2(this.m_fRight_X, rtfmTarget.anchoredPosition.y);
            yield return StartCoroutine(TweenTool.UIPositionTween(rtfmTarget, vtTargetPosition, this.m_fMoveTime, false, this));

            // If a tap used the item up during the slide in, Play_MoveLeft has already disabled
            // the button and is running, so no wait is started.
            if (this.i_btnUse.enabled == true)
            {
                StartCoroutine(this.Play_StopAndWait());
            }
        }


        IEnumerator Play_StopAndWait()
        {
            yield return StartCoroutine(YieldTool.WaitForSecond(this.m_fWaitTime, false, this));
            // Same check after the wait, so an item that has already left is not moved a second
            // time.
            if (this.i_btnUse.enabled == true)
            {
                StartCoroutine(this.Play_MoveLeft());
            }
        }

        IEnumerator Play_MoveLeft()
        {
            // Disabling the button component first blocks further taps during and after the slide
            // out; the enabled checks above depend on this.
            this.i_btnUse.enabled = false;
            RectTransform rtfmTarget = this.GetComponent<RectTransform>();
            Vector2 vtTargetPosition = new Vector2(this.m_fLeft_X, rtfmTarget.anchoredPosition.y);
            yield return StartCoroutine(TweenTool.UIPositionTween(rtfmTarget, vtTargetPosition, this.m_fMoveTime, false, this));
        }
    }

    /// <summary>
    /// Holds the StartingPointItem entries under a grid and forwards start, pause and resume events
    /// to all of them.
    /// </summary>
    public class StartingPointItemList : MonoBehaviour
    {
        public Transform i_tfmGrid;
        public GameObject i_objItem;

        /// <summary>
        /// Slide positions and timings handed to every entry in SetData; by default each slide
        /// takes 0.5 seconds and the item stays shown for 5.
        /// </summary>
        public float i_fLeft_X;
        public float i_fRight_X;

        public float i_fMoveTime = 0.5f;
        public float i_fWaitTime = 5f;





        private void Awake()
        {
            GameUIManager.OnStartRunning += OnStartRunning;
            GameUIManager.OnPauseRunning += OnPauseRunning;
            GameUIManager.OnResumeRunning += OnResumeRunning;
        }

        void OnDestroy()
        {
            GameUIManager.OnStartRunning -= OnStartRunning;
            GameUIManager.OnPauseRunning -= OnPauseRunning;
            GameUIManager.OnResumeRunning -= OnResumeRunning;
        }




        /// <summary>
        /// Removes all entries; Running calls this in Open and in StopRunning.
        /// </summary>
        public void Reset()
        {
            GameObjectTool.RemoveAllChild(this.i_tfmGrid);
        }

        /// <summary>
        /// Turns the grid layout back on so new entries are placed in grid order, then adds one
        /// entry per starting-point item; a null list leaves the grid empty.
        /// </summary>
        public void SetData()
        {
            i_tfmGrid.GetComponent<GridLayoutGroup>().enabled = true;
            Item[] objItems = Inventory.Instance.GetStartingPointItemList();
            if (objItems != null)
            {
                foreach (Item objItem in objItems)
                {
                    GameObject objNewItem = GameObjectTool.CreateAndAttach(this.i_objItem, this.i_tfmGrid);
                    StartingPointItem itemStartingPoint = objNewItem.GetComponent<StartingPointItem>();
                    itemStartingPoint.Init(objItem, i_fLeft_X, i_fRight_X, i_fMoveTime, i_fWaitTime);
                }
            }
        }

        public void OnStartRunning()
        {
            Show();
        }

        /// <summary>
        /// Sets the pause flag on every entry currently under the grid.
        /// </summary>
        public void OnPauseRunning()
        {
            int nItemCount = this.i_tfmGrid.childCount;

            for (int i = 0; i < nItemCount; ++i)
            {
                StartingPointItem itemStartingPoint = this.i_tfmGrid.GetChild(i).GetComponent<StartingPointItem>();
                itemStartingPoint.Pause();
            }
        }

        public void OnResumeRunning()
        {
            int nItemCount = this.i_tfmGrid.childCount;

            for (int i = 0; i < nItemCount; ++i)
            {
                StartingPointItem itemStartingPoint = this.i_tfmGrid.GetChild(i).GetComponent<StartingPointItem>();
                itemStartingPoint.Resume();
            }
        }

        private void Show()
        {
            StartCoroutine(this.Play());
        }

        private IEnumerator Play()
        {
            // Waits one frame so that entries created by SetData during the same start event exist
            // and have been placed by the grid.
            yield return null;

            // While enabled, the layout group keeps setting child positions and would undo the
            // slide tweens.
            this.i_tfmGrid.GetComponent<GridLayoutGroup>().enabled = false;

            yield return null;

            // The child count is read only now, so every entry present after both frames gets a
            // Show call.
            int nItemCount = this.i_tfmGrid.childCount;

            for (int i = 0; i < nItemCount; ++i)
            {
                StartingPointItem itemStartingPoint = this.i_tfmGrid.GetChild(i).GetComponent<StartingPointItem>();
                itemStartingPoint.Show();
            }
        }
    }




    /// <summary>
    /// One-call hooks that grant a ride, items, coins, a letter, a weekly event item or a random
    /// box through the normal inventory and GameUIManager paths.
    /// </summary>
    public class TestPlay : MonoBehaviour
    {
        public void GetRide()
        {
            Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.T_USE_RIDE);
        }

        public void GetItem()
        {
            int nItemID = 7;
            GameUIManager.Instance.ObtainItem(nItemID);
        }

        public void Get2X()
        {
            GameUIManager.Instance.ObtainItem(ITEM_PREDEFINED_ID.II_2X_OBTAIN);
        }

        public void GetCoin()
        {
            GameUIManager.Instance.ObtainCoin();
        }

        public void GetLetter()
        {
            GameUIManager.Instance.ObtainLetter();
        }

        public void GetWeeklyEventItem()
        {
            // Grants the item only when the data manager allows a weekly event item to be
            // generated.
            if (GameDataManager.Instance.CanGenerateWeeklyEventItem())
            {
                int nItemID = (int)ITEM_PREDEFINED_ID.WEEKLY_ITEM;
                GameUIManager.Instance.ObtainItem(nItemID);
            }
        }

        public void GetMysteryBox()
        {
            GameUIManager.Instance.ObtainItem(ITEM_PREDEFINED_ID.T_RANDOM_BOX);
        }
    }
}

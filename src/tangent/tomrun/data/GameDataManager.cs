/*
 * Tracks the state of one game run and links it to the inventory, the user's records and the UI.
 * It holds the current RunningData and turns coin pickups, running-item pickups and inventory
 * consumption into changes on it. It tells listeners about those changes through static events.
 * The singleton's constructor subscribes to inventory consume/add events and to weekly-event
 * completion, and DataClear undoes these subscriptions. NewGame must run before most methods,
 * because they use m_objRunningData without a null check. FinishGame then banks the run's coins
 * and top score.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using tangent.tomrun.item;
using tangent.tomrun.constant;

namespace tangent.tomrun.data
{
	public class GameDataManager
	{
		/// <summary>
		/// Created lazily by Instance and set back to null by DataClear, so the next Instance
		/// access builds a new manager that subscribes again.
		/// </summary>
		private static GameDataManager	s_objSingleton	= null;
		/// <summary>
		/// Null until the first NewGame and replaced on every NewGame, so each run starts from
		/// fresh state.
		/// </summary>
		private RunningData			m_objRunningData;
		/// <summary>
		/// Reset to false by NewGame and set from the SetMyTopScore result in FinishGame.
		/// </summary>
		private bool				m_bNewTopScore;
		private InstantItemDurationData[] m_aInstantItemDurationData;	// Data Array for Instant Item
		private Dictionary<int, float> m_dicInstantItemDuration;		// Duration for Instant Items, generated on new game
		
		//On Coin Changed Event
		public delegate	void	ON_CHANGE_COIN						();
		public static	event	ON_CHANGE_COIN 	OnChangeCoin;

		//Score_Changed Event
		public delegate	void	ON_CHANGE_SCORE						();
		public static	event	ON_CHANGE_SCORE OnChangeScore;

		//High Score Changed Event
		public delegate	void	ON_CHANGE_HIGH_SCORE				();
		public static	event	ON_CHANGE_HIGH_SCORE OnChangeHighScore;

		//Score Multiplier Changed Event
		public delegate void	ON_CHANGE_SCORE_MULTIPLIER			();
		public static   event	ON_CHANGE_SCORE_MULTIPLIER OnChangeScoreMultiplier;

		//Running Item Obtained Event
		public delegate void	ON_OBTAIN_RUNNINGITEM_NEED_TIMEOUT_GAUGE	(int nID, float fDuration);
		/// <summary>
		/// Listeners receive the item id and the duration computed for it by NewGame.
		/// </summary>
		public static  event	ON_OBTAIN_RUNNINGITEM_NEED_TIMEOUT_GAUGE OnObtainRunningItem_NeedTimeoutGauge;

		//Running Item Canceled Event
		public delegate void	ON_CANCEL_RUNNINGITEM						(int nID);
		public static  event	ON_CANCEL_RUNNINGITEM OnCancelRunningItem;
		
		// Finish Running Event
		public delegate void	ON_FINISH_RUNNING							();
		public static  event	ON_FINISH_RUNNING Event_OnFinishRunning;

		/// <summary>
		/// The handlers are registered as method groups, and DataClear removes the same
		/// event/id/handler pairs.
		/// </summary>
		private GameDataManager()
		{
			Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, OnUseMegaHeadStart);
			Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, OnUse2XObtainStart);
			Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, OnUseRideTimeBooster);
			Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_COOLTIME_REDUCER, OnUseRideCooltimeReducer);

			Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, OnAdd_ScoreMultiplier_Base);

			WeeklyEventManager.Instance.OnWeeklyEventComplete += this.OnComplete_WeeklyEvent;
		}

		public static GameDataManager Instance {
			get {
				if (s_objSingleton == null) {
					s_objSingleton = new GameDataManager ();
				}
				return s_objSingleton;
			}
		}

		public RunningData RunningData {
			get {
				return m_objRunningData;
			}
		}

		public bool NewTopScore {
			get {
				return m_bNewTopScore;
			}
		}

		/// <summary>
		/// Clears the static events listed below and removes the constructor's subscriptions, then
		/// drops the singleton; this instance keeps its RunningData, but Instance will no longer
		/// return it.
		/// </summary>
		public void DataClear()
		{
			OnChangeCoin 						= null;
			OnChangeScore						= null;
			OnChangeScoreMultiplier				= null;
			OnObtainRunningItem_NeedTimeoutGauge= null;
			OnCancelRunningItem					= null;
			Event_OnFinishRunning				= null;
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, OnUseMegaHeadStart);
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, OnUse2XObtainStart);
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, OnUseRideTimeBooster);
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.T_RIDE_COOLTIME_REDUCER, OnUseRideCooltimeReducer);
			Inventory.Instance.EventManager.RemoveListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, OnAdd_ScoreMultiplier_Base);
			WeeklyEventManager.Instance.OnWeeklyEventComplete -= this.OnComplete_WeeklyEvent;

			GameDataManager.s_objSingleton = null;
		}

		public void NewGame()
		{
			// The run is seeded with the current inventory count of S_MULTIPLY_SCORE; additions
			// made later in the run reach it through OnAdd_ScoreMultiplier_Base.
			m_objRunningData 		= new RunningData (Inventory.Instance.GetItemCount (ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE), 1.0f);
			m_bNewTopScore			= false;
			// Durations are rebuilt on every new game, so upgrade counts changed between runs take
			// effect.
			GenerateInstantItemDurationData();
		}

		private void GenerateInstantItemDurationData()
		{
			m_dicInstantItemDuration = new Dictionary<int, float>();
			// Pairs the i-th instant item with the i-th upgrade item: with start indices 100 and
			// 200, i = 2 looks up item 102 using the count of upgrade item 202.
			for(int i=0; i< Item.GetInstantItemCount(); i++) {
				int nItemID = i + Item.GetInstantItemStartIndex();
				int nUpgradeKind = i + Item.GetUpgradeItemStartIndex();
				Item objUpgradeItem = Inventory.Instance.GetItem(nUpgradeKind);
				// A missing (item, upgrade) row logs an error and stores 0 for that item.
				float fDuration = InstantItemDurationDataManager.Instance.GetDuration(nItemID, objUpgradeItem.Count);
				
				m_dicInstantItemDuration.Add(nItemID, fDuration);
			}
		}
		
		public float GetInstantItemDuration(int nID)
		{
			// Throws if NewGame has not run yet, because the dictionary is still null, or if nID
			// is outside the instant-item range filled there.
			return m_dicInstantItemDuration[nID];
		}

		public void PauseRunning()
		{
			m_objRunningData.PauseRunning ();
		}

		public void ResumeRunning()
		{
			m_objRunningData.ResumeRunning ();
		}

		public void AddRunningScore(float fDeltaDistance)
		{
			// The score is updated before the event fires, so listeners read the new value.
			m_objRunningData.AddScore (fDeltaDistance);

			if (OnChangeScore != null) {
				OnChangeScore();
			}

			// Checked on every call, so OnBreakMyTopScore is called again on each addition while
			// the score stays above the stored top score.
			if (m_objRunningData.Score > MyInfo.Instance.MyTopScore) {
				UserTaskManager.Instance.OnBreakMyTopScore();
			}
		}

		private void	DispatchEvent_ChangeScoreMultiplier()
		{
			if (OnChangeScoreMultiplier != null) {
				OnChangeScoreMultiplier();
			}
		}

		public void 	OnAdd_ScoreMultiplier_Base(Item objItem, long lAdded)
		{
			// Items can be added outside a run, so the null check skips them before the first
			// NewGame; a finished run keeps the multiplier it was banked with.
			if(m_objRunningData != null && m_objRunningData.CurrentState == RunningData.State.RUNNING) {
				m_objRunningData.Add_ScoreMultiplierBase (lAdded);

				DispatchEvent_ChangeScoreMultiplier();
			}
		}

		public void 	OnUseMegaHeadStart(Item objItem, long lUseCount)
		{
			// The null check ignores consumptions that happen before the first NewGame.
			if(m_objRunningData != null) {
				m_objRunningData.AddMegaHeadStart(lUseCount);
			}
		}

		public float	GetMegaHeadStartDuration()
		{
			// No null check here, so NewGame must have run first.
			return m_objRunningData.GetMegaHeadStartDuration ();
		}
		
		public void 	OnUse2XObtainStart(Item objItem, long lUseCount)
		{
			if(m_objRunningData != null) {
				// The multiplier base is multiplied once per call, whatever lUseCount is.
				m_objRunningData.Multiply_ScoreMultiplierBase (GameConstant.SCORE_BOOSTER_VALUE);

				DispatchEvent_ChangeScoreMultiplier();
			}
		}

		public void 	OnUseRideTimeBooster(Item objItem, long lUseCount)
		{
			if(m_objRunningData != null) {
				m_objRunningData.AddRideTimeBooster(lUseCount);
			}
		}

		public void 	OnUseRideCooltimeReducer(Item objItem, long lUseCount)
		{
			if(m_objRunningData != null) {
				m_objRunningData.UseRideCooltimeReducer();
			}
		}

		/// <summary>
		/// With a COIN_2X_OBTAIN item owned, AddCoin(5) adds 10, and the user task and
		/// vacuum-cleaner counters below also receive 10.
		/// </summary>
		public void AddCoin(int nAddCoin = 1)
		{
			//코인 획득량 두배효과 아이템 영향
			if (Inventory.Instance.GetItemCount (ITEM_PREDEFINED_ID.COIN_2X_OBTAIN) > 0) {
				nAddCoin = nAddCoin * 2;
			}

			m_objRunningData.AddCoin (nAddCoin);
			UserTaskManager.Instance.OnObtainItem((int)ITEM_PREDEFINED_ID.COIN, nAddCoin);
			
			if(m_objRunningData.GetRunningItemState((int)ITEM_PREDEFINED_ID.COIN_BY_VACCUM_CLEANER) == RunningData.RunningItemState.State.VALID) {
				UserTaskManager.Instance.OnObtainCoinByVaccumCleaner(nAddCoin);
			}
			
			
			if (OnChangeCoin != null) {
				OnChangeCoin();
			}
		}

		public void AddGoldPocketCoin(int nAddGoldPocketCoin)
		{
			AddCoin( nAddGoldPocketCoin );
		}

		public void AddSpecialCoin(int nAddSpecialCoin = 1)
		{
			// AddSpecialCoin(3) passes 3 × COIN_COUNT_PER_SPECIAL_COIN, which AddCoin may then
			// double.
			AddCoin (nAddSpecialCoin * GameConstant.COIN_COUNT_PER_SPECIAL_COIN);
		}
		
		/// <summary>
		/// Returns false with no run, outside the RUNNING state, when RunningData refuses the ride,
		/// or when a T_USE_RIDE item cannot be consumed.
		/// </summary>
		public bool TryRide ()
		{
			if (m_objRunningData == null) {
				return false;
			}

			if (m_objRunningData.CurrentState != RunningData.State.RUNNING) {
				return false;
			}

			bool	bRet = m_objRunningData.CanRide ();
			if (bRet == true) {
				// The ride item is consumed only after CanRide succeeds, so a refused ride costs
				// nothing.
				bRet = Inventory.Instance.ConsumeItem (ITEM_PREDEFINED_ID.T_USE_RIDE) == true;
				if(bRet) {
					m_objRunningData.SetRunningItemState((int)ITEM_PREDEFINED_ID.RIDE, RunningData.RunningItemState.State.VALID); 

					// Runs after RIDE is marked VALID so the block check sees the active ride.
					m_objRunningData.CheckBlockRunningItem ();
				}
			}

			return bRet;
		}

		public void ObtainRunningItem (int nID)
		{
			m_objRunningData.SetRunningItemState (nID, RunningData.RunningItemState.State.VALID);

			switch (nID) {
			// Only SCORE_MULTIPLIER has a side effect beyond the state change; other IDs just
			// become VALID.
			case (int)ITEM_PREDEFINED_ID.SCORE_MULTIPLIER:
				m_objRunningData.SetScoreMultiplierItem(true);
				DispatchEvent_ChangeScoreMultiplier();
				break;
			}

			if (OnObtainRunningItem_NeedTimeoutGauge != null) {
				// When a listener is attached, nID must be one of the instant-item IDs filled in
				// by NewGame, or the indexer throws KeyNotFoundException.
				OnObtainRunningItem_NeedTimeoutGauge(nID, m_dicInstantItemDuration[nID]);
			}
		}

		/// <summary>
		/// Unlike CancelRunningItem, this clears the score-multiplier flag and does not raise
		/// OnCancelRunningItem.
		/// </summary>
		public void ExpireRunningItem (int nID)
		{
			InvalidateRunningItem(nID);
			
			switch (nID) {
			case (int)ITEM_PREDEFINED_ID.SCORE_MULTIPLIER:
				m_objRunningData.SetScoreMultiplierItem(false);
				DispatchEvent_ChangeScoreMultiplier();
				break;
			}
		}

		/// <summary>
		/// Sets INVALID for any id, including RIDE, with none of the special handling in
		/// InvalidateRunningItem.
		/// </summary>
		public void FinishInhibitItem(int nID)
		{
			m_objRunningData.SetRunningItemState (nID, RunningData.RunningItemState.State.INVALID);
		}

		public void CancelRunningItem (int nID)
		{
			InvalidateRunningItem(nID);

			if (OnCancelRunningItem != null) {
				OnCancelRunningItem(nID);
			}
		}

		private void InvalidateRunningItem (int nID)
		{
			// A ride is put into INHIBIT instead of INVALID; every other id goes straight to
			// INVALID.
			if (nID == (int)ITEM_PREDEFINED_ID.RIDE) {
				//라이딩 중
				m_objRunningData.SetRunningItemState (nID, RunningData.RunningItemState.State.INHIBIT);
			}
			else {
				m_objRunningData.SetRunningItemState (nID, RunningData.RunningItemState.State.INVALID);
			}
		}
		
		/// <summary>
		/// True only when a state exists for the id, is VALID and is not blocked; a null state
		/// gives false.
		/// </summary>
		public bool RunningItemValidity (int nID)
		{
			bool bResult = false;

			RunningData.RunningItemState objRunningItemState = m_objRunningData.GetRunningItem (nID);

			if (objRunningItemState != null && 
			    objRunningItemState.CurrentState == RunningData.RunningItemState.State.VALID &&
			    objRunningItemState.IsBlocked == false) {
				bResult = true;
			}

			return bResult;
		}

		public RunningData.RunningItemState GetRunningItemState (int nID)
		{
			// Returns whatever RunningData gives back, which RunningItemValidity treats as
			// possibly null.
			return m_objRunningData.GetRunningItem (nID);
		}

		public bool CanGenerateWeeklyEventItem()
		{
			bool	bWeeklyEventDone		= WeeklyEventManager.Instance.IsDone;
			// The run stores the week number it belongs to; an item is offered only while the
			// event is unfinished and that week is still the real-time current week.
			bool	bSameWeek = WeeklyEventManager.Instance.CurrentWeekNumber_Realtime == m_objRunningData.WeeklyEventWeekNumber;

			return ( bWeeklyEventDone == false &&
			        	bSameWeek == true );
		}

		public void OnComplete_WeeklyEvent()
		{
			// Reached through the constructor's WeeklyEventManager subscription.
			m_objRunningData.IsCompleteWeeklyEvent = true;
		}

		public void TomDead()
		{
			m_objRunningData.TomDead ();
		}
		
		public void FinishGame()
		{
			// The top score is compared against ResultScore, which includes the coin score, and
			// the returned flag becomes NewTopScore.
			m_bNewTopScore = MyInfo.Instance.SetMyTopScore (this.ResultScore);
			// The run's coins are moved into the inventory here and not during the run.
			Inventory.Instance.AddItem (ITEM_PREDEFINED_ID.COIN, m_objRunningData.Coin);
			GameCenterManager.Instance.ReportScore ((int)this.ResultScore);

			// Raised last, after score, coins and the report are all updated.
			if ( Event_OnFinishRunning != null) {
				Event_OnFinishRunning();
			}
		}

		public long ResultScore {
			get {
				// Example: Score 1200 and CoinScore 300 give a result of 1500.
				return m_objRunningData.Score + m_objRunningData.CoinScore;
			}
		}

		public bool ContinueRunning()
		{
			// The run continues only if the whole KeyForContinue amount of PEANUT could be
			// consumed.
			bool bResult = Inventory.Instance.ConsumeItem(ITEM_PREDEFINED_ID.PEANUT, m_objRunningData.KeyForContinue);
			if (bResult == true) {
				m_objRunningData.Continue ();
			}
								
			return bResult;
		}

		public void CloseGame()
		{
			m_objRunningData.CloseGame ();
		}
	}
}

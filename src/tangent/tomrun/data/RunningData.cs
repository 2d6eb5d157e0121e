/*
 * Tracks the state of one run: a small state machine, score and coin totals, item-driven modifiers
 * such as ride time and head-start length, the keys needed to continue, and per-item states for
 * items in use. The constructor starts in RUNNING and takes a snapshot of config, weekly-event and
 * top-score values. Score is kept in amplified integer units so fractional per-distance gains add
 * up without loss, and each gain is reported to UserTaskManager. Item states live in a dictionary
 * keyed by item ID. Every SetRunningItemState call re-runs the blocking pass, which uses a static
 * blocker table and raises a static event whenever it writes a block flag.
 */
using System.Collections.Generic;
using tangent.utility;

using tangent.gamelib.store;
using tangent.gamelib.store2;

using tangent.tomrun.shop2;
using tangent.tomrun.item;
using tangent.tomrun.constant;

namespace tangent.tomrun.data
{
	public class RunningData
	{
		public enum State
		{
			NOT_IN_GAME = 0,
			RUNNING,
			PAUSE,
			DEAD,

			MAX,
		}

		/// <summary>
		/// Add and Multiply change the base multiplier. The item part is 1 or
		/// SCORE_MULTIPLIER_ITEM_VALUE, and ScoreMultiplier is the product of the two.
		/// </summary>
		private long	m_lScoreMultiplier_Base;
		private int		m_nScoreMultiplier_Item;

		private long	m_lAmplifiedScore;  //f 곱을 정수로
		private float	m_fScoreDelta;

		////아이템 스탯 변수//
		private long	m_lMegaHeadStartCount;
		private long	m_lRideTimeBoosterCount;
		private bool	m_bUseRideCooltimeReducer;

		private long	m_lCoin;
		private long	m_lTargetScore;
		private long	m_lKeyForContinue;

		private int		m_nWeeklyEventWeekNumber;
		private int		m_nWeeklyEventRaiseCount;
		private bool	m_bCompleteWeeklyEvent;

		private const string	configKeyContinueFirst		= "Game_Countinue_First";
		private const string	configKeyContinueMore		= "Game_Countinue_More";

		//////////////////
		private State m_eState;

		private Dictionary<int, RunningItemState> m_dicRunningItemState;

		//==============================================================
		static RunningData()
		{
			// Maps each blocker item ID to the items it blocks: Megaphone blocks Firecracker and
			// RideAndDie, and RideAndDie blocks Firecracker. Built once and shared by every
			// instance.
			Dictionary<int, int[]> dicBlockList = new Dictionary<int, int[]>();

			dicBlockList.Add((int)ITEM_PREDEFINED_ID.Megaphone, new int[] { (int)ITEM_PREDEFINED_ID.Firecracker, (int)ITEM_PREDEFINED_ID.RideAndDie });
			dicBlockList.Add((int)ITEM_PREDEFINED_ID.RideAndDie, new int[] { (int)ITEM_PREDEFINED_ID.Firecracker });

			s_dicBlockRunningItemList = dicBlockList;
		}

		//==============================================================
		public RunningData(long lScoreMultiplier, float fScoreDelta = 1)
		{
			ChangeState(State.RUNNING);

			m_lScoreMultiplier_Base		= lScoreMultiplier;
			m_nScoreMultiplier_Item			= 1;

			m_lAmplifiedScore				= 0;
			m_fScoreDelta					= fScoreDelta;

			m_lMegaHeadStartCount			= 0;
			m_lRideTimeBoosterCount			= 0;
			m_bUseRideCooltimeReducer		= false;

			m_lCoin							= 0;

			// The continue cost starts at the configured first value and grows by the configured
			// step on each Continue.
			m_lKeyForContinue				= EtcConfigManager.Instance.GetInteger(configKeyContinueFirst);

			// The weekly-event week and raise count are captured once here, so changes made during
			// the run do not show in this object.
			m_nWeeklyEventWeekNumber		= WeeklyEventManager.Instance.CurrentWeekNumber_WithExpireCheck;
			m_nWeeklyEventRaiseCount		= WeeklyEventManager.Instance.RaiseCount;
			m_bCompleteWeeklyEvent			= false;

			// Top score at run start; TargetScore switches to the live score once it is passed.
			m_lTargetScore					= MyInfo.Instance.MyTopScore;

			m_dicRunningItemState			= new Dictionary<int, RunningItemState>();
		}

		//==============================================================
		public State CurrentState { get { return m_eState; } }

		//==============================================================
		public long	ScoreMultiplier_Base	{ get { return m_lScoreMultiplier_Base; } }
		public long	ScoreMultiplier			{ get { return m_lScoreMultiplier_Base * m_nScoreMultiplier_Item; } }

		/// <summary>
		/// Integer division truncates: with factor F, any amplified total from 2F up to 3F−1 reads
		/// as 2 points.
		/// </summary>
		public long	Score					{ get { return m_lAmplifiedScore / GameConstant.SCORE_AMPLIFICATION_FACTOR; } }
		/// <summary>
		/// Never below the live score: a top score of 1000 with a current score of 1200 gives 1200.
		/// </summary>
		public long	TargetScore				{ get { return (m_lTargetScore >= Score) ? m_lTargetScore : Score; } }

		public long	Coin					{ get { return m_lCoin; } }
		/// <summary>
		/// Uses only the base multiplier, not the item multiplier: 40 coins at base 3 give 120.
		/// </summary>
		public long CoinScore				{ get { return Coin * ScoreMultiplier_Base; } }

		public long	KeyForContinue			{ get { return m_lKeyForContinue; } }

		public int	WeeklyEventWeekNumber	{ get { return m_nWeeklyEventWeekNumber; } }
		public int	WeeklyEventRaiseCount	{ get { return m_nWeeklyEventRaiseCount; } }
		public bool IsCompleteWeeklyEvent	{ get { return m_bCompleteWeeklyEvent; } set { m_bCompleteWeeklyEvent = value; 	} }

		public float RideTime
		{
			get
			{
				// The first booster adds RIDE_TIME_BOOSTER_FIRST_DELTA and each further one adds
				// ADDITIONAL_DELTA. With 3 boosters the time is RIDE_DURATION + FIRST + 2 ×
				// ADDITIONAL; with 0 it is just RIDE_DURATION.
				float fTime = GameConstant.RIDE_DURATION;

				if (m_lRideTimeBoosterCount > 0)
				{
					fTime += GameConstant.RIDE_TIME_BOOSTER_FIRST_DELTA;
					fTime += (GameConstant.RIDE_TIME_BOOSTER_ADDITIONAL_DELTA * (m_lRideTimeBoosterCount - 1));
				}

				return fTime;
			}
		}

		public float	RideCooltime
		{
			get
			{
				// Once UseRideCooltimeReducer is called, the shorter inhibit time holds for the
				// rest of this object's life, because nothing turns it off.
				return (m_bUseRideCooltimeReducer) ? GameConstant.RIDE_INHIBIT_TIME_WITH_REDUCER : GameConstant.RIDE_INHIBIT_TIME;
			}
		}

		public bool isGoldPocket { get; set; }

		//==============================================================
		private void ChangeState(State eState)
		{
			m_eState = eState;
		}

		//==============================================================
		public void PauseRunning()
		{
			ChangeState(State.PAUSE);
		}

		//==============================================================
		public void ResumeRunning()
		{
			ChangeState(State.RUNNING);
		}

		//==============================================================
		public void TomDead()
		{
			ChangeState(State.DEAD);
		}

		//==============================================================
		public void Continue()
		{
			// Goes back to RUNNING and raises the cost of the next continue; if First were 1 and
			// More were 2, the values would read 1, 3, 5 across continues.
			ChangeState(State.RUNNING);
			m_lKeyForContinue += EtcConfigManager.Instance.GetInteger(configKeyContinueMore);
		}

		//==============================================================
		public void CloseGame()
		{
			ChangeState(State.NOT_IN_GAME);
		}

		//==============================================================
		public void Add_ScoreMultiplierBase(long lValue)
		{
			m_lScoreMultiplier_Base += lValue;
		}

		//==============================================================
		public void Multiply_ScoreMultiplierBase(int nValue)
		{
			// Multiplies the current base, so it also scales earlier Add_ScoreMultiplierBase
			// increments: base 2, add 1, then multiply by 2 gives 6.
			m_lScoreMultiplier_Base *= nValue;
		}

		//==============================================================
		public void SetScoreMultiplierItem(bool bOn)
		{
			// Sets rather than stacks, so turning it on twice still gives a single factor of
			// SCORE_MULTIPLIER_ITEM_VALUE.
			m_nScoreMultiplier_Item = (bOn) ? GameConstant.SCORE_MULTIPLIER_ITEM_VALUE : 1;
		}

		//==============================================================
		public void AddMegaHeadStart(long lCount)
		{
			m_lMegaHeadStartCount += lCount;
		}

		//==============================================================
		public float GetMegaHeadStartDuration()
		{
			float fDuration = 0f;

			// No head starts gives 0 and one gives the configured base. Each extra head start adds
			// the configured delta, so 3 give base + 2 × delta.
			if (m_lMegaHeadStartCount > 0)
			{
				fDuration += EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Base");
			}

			if (m_lMegaHeadStartCount > 1)
			{
				fDuration += EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Delta") * (m_lMegaHeadStartCount - 1);
			}

			return fDuration;
		}

		//==============================================================
		public void AddRideTimeBooster(long lCount)
		{
			m_lRideTimeBoosterCount += lCount;
		}

		//==============================================================
		public void UseRideCooltimeReducer()
		{
			m_bUseRideCooltimeReducer = true;
		}

		//==============================================================
		public void AddScore(float fDeltaDistance)
		{
			// The gain is scaled by the run's score delta and the full multiplier (base × item),
			// then converted to amplified units; the cast drops only the part below one amplified
			// unit.
			float fAdd						= m_fScoreDelta * ScoreMultiplier * fDeltaDistance;
			long lAdd						= (long)(fAdd * GameConstant.SCORE_AMPLIFICATION_FACTOR);

			// Reports only the whole points this call moved Score by, which is often 0 for small
			// steps while fractions build up. With factor F and a total sitting 0.9F above a whole
			// score, adding 0.2F reports 1.
			long lOldScore					= Score;

			m_lAmplifiedScore				+= lAdd;

			long lAddedScore = (Score - lOldScore);

			UserTaskManager.Instance.OnObtainItem((int)tangent.tomrun.item.ITEM_PREDEFINED_ID.Score, lAddedScore);
		}

		//==============================================================
		public void AddCoin(long lAdd = 1)
		{
			m_lCoin += lAdd;
		}

		/// <summary>
		/// Static, so handlers hear block changes from every RunningData instance and stay
		/// subscribed across runs.
		/// </summary>
		public delegate void ON_RUNNINGITEM_BLOCK(int nID, bool bBlocked);
		public static event ON_RUNNINGITEM_BLOCK Event_OnRunningItemBlock;

		/// <summary>
		/// Holds an item's lifecycle state and a separate block flag; changing one never touches
		/// the other.
		/// </summary>
		public class RunningItemState
		{
			public enum State
			{
				INVALID = 0,
				VALID,
				INHIBIT,

				MAX,
			}

			private State	m_eState;
			private bool	m_bBlock;

			public RunningItemState(State eState)
			{
				m_eState	= eState;
				m_bBlock	= false;
			}

			public State CurrentState { get { return m_eState; } }
			public void SetState(State eState)
			{
				m_eState = eState;
			}

			public bool IsBlocked
			{
				get
				{
					return m_bBlock;
				}
			}

			public void SetBlock(bool bBlocked)
			{
				m_bBlock = bBlocked;
			}
		}

		//==============================================================
		public void SetRunningItemState(int nID, RunningItemState.State eState)
		{
			// Creates the entry on first use, then recomputes all blocks, because this item may be
			// a blocker or a blocked item.
			if (m_dicRunningItemState.ContainsKey(nID))
			{
				m_dicRunningItemState[nID].SetState(eState);
			}
			else
			{
				m_dicRunningItemState.Add(nID, new RunningItemState(eState));
			}

			CheckBlockRunningItem();
		}

		//==============================================================
		public RunningItemState GetRunningItem(int nID)
		{
			// Null when the item was never given a state.
			RunningItemState retVa = null;

			if (m_dicRunningItemState.ContainsKey(nID))
			{
				retVa = m_dicRunningItemState[nID];
			}

			return retVa;
		}

		//==============================================================
		public RunningItemState.State GetRunningItemState(int nID)
		{
			RunningItemState item = GetRunningItem(nID);

			// An item that was never set counts as INVALID.
			return (item != null) ? item.CurrentState : RunningItemState.State.INVALID;
		}

		//==============================================================
		// RideAndDie(라이드&다이) 을 먹은 후 ride를 실행하면 RideAndDie가 VALID 상태가 되고 lane은 block당함.
		// 따라서 이걸 구분하기 위해서 사용함.
		//
		public bool CanRide()
		{
			RunningItemState.State eRideAndDie = GetRunningItemState((int)ITEM_PREDEFINED_ID.RideAndDie);
			RunningItemState.State eLane = GetRunningItemState((int)ITEM_PREDEFINED_ID.Megaphone);

			return ((eRideAndDie == RunningItemState.State.INVALID) && (eLane == RunningItemState.State.INVALID));
		}

		private static Dictionary<int, int[]> s_dicBlockRunningItemList;

		//==============================================================
		public void CheckBlockRunningItem()
		{
			// Unblocking runs before blocking, so an item ends blocked if any VALID blocker blocks
			// it, even after another blocker in INVALID or INHIBIT cleared it in the first pass.
			CheckBlockRunningItem_Unblocking();
			CheckBlockRunningItem_Blocking();
		}

		//==============================================================
		private void CheckBlockRunningItem_Unblocking()
		{
			_CheckBlockRunningItem(false);
		}

		//==============================================================
		private void CheckBlockRunningItem_Blocking()
		{
			_CheckBlockRunningItem(true);
		}

		//==============================================================
		private void _CheckBlockRunningItem(bool bBlocking)
		{
			// Only items that have a state entry and appear in the static table act as blockers.
			foreach (int nBlockerID in m_dicRunningItemState.Keys)
			{
				int[] arrBlockedList = null;
				if (s_dicBlockRunningItemList.TryGetValue(nBlockerID, out arrBlockedList))
				{
					RunningItemState.State eBlockerState = m_dicRunningItemState[nBlockerID].CurrentState;

					foreach (int nBlocedID in arrBlockedList)
					{
						BlockRunningItem(nBlockerID, eBlockerState, nBlocedID, bBlocking);
					}
				}
			}
		}

		//==============================================================
		private void BlockRunningItem(int nBlockerID, RunningItemState.State eBlockerState, int nBlockedID, bool bBlocking)
		{
			RunningItemState blocked = null;
			// Items with no entry, or in INVALID state, are left untouched by both passes.
			if (!m_dicRunningItemState.TryGetValue(nBlockedID, out blocked)) { return; }

			RunningItemState.State eBlockedState = blocked.CurrentState;
			if (eBlockedState == RunningItemState.State.INVALID) { return; }

			// RideAndDie affects Firecracker only while the current vehicle has SuperJump among
			// its active skills. Otherwise this pair is skipped in both passes and any existing
			// flag stays as it was.
			if (nBlockerID == (int)ITEM_PREDEFINED_ID.RideAndDie && nBlockedID == (int)ITEM_PREDEFINED_ID.Firecracker)
			{
				VehicleState vehicleState = MyInfo.Instance.CurrentVehicleState;
				HashSet<VehicleSkillType> activeSkills = vehicleState.ActiveSkillList;

				if (!activeSkills.Contains(VehicleSkillType.SuperJump))
				{
					return;
				}
			}

			bool bBlock;
			// VALID blockers set the flag, but only in the blocking pass. INVALID or INHIBIT
			// blockers clear it, but only in the unblocking pass. Any other state changes nothing.
			switch (eBlockerState)
			{
				case RunningItemState.State.VALID:
					{
						if (!bBlocking) { return; }

						bBlock = true;
					} break;

				case RunningItemState.State.INVALID:
				case RunningItemState.State.INHIBIT:
					{
						if (bBlocking) { return; }

						bBlock = false;
					} break;
				default:
					{
						return;
					}
			}

			blocked.SetBlock(bBlock);

			// Raised on every flag write, even when the value is unchanged.
			if (Event_OnRunningItemBlock != null)
			{
				Event_OnRunningItemBlock(nBlockedID, bBlock);
			}
		}
	}
}

// The run: start, control, track, pickups, gold pocket, boosters, crash and revive, through the host's Main scene.
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.ui.game.running;

namespace TomRun.Tests
{
	/// <summary>
	/// Tests of the run itself in the host's Main scene, driven by lobby calls, inputs and items
	/// placed ahead of the runner; frame counts assume 30 frames a second unless
	/// HostSettings.FrameTime is changed.
	/// </summary>
	public class RunTests : GameTest
	{
		static TomRunnerController Runner => Live<TomRunnerController>();
		static RunningData Data => GameDataManager.Instance.RunningData;
		/// <summary>
		/// The runner's distance along the track.
		/// </summary>
		static float Z => Runner.GetPlatformPos().z;

		// Boots, presses the lobby's start button and waits for the runner to set off.
		void StartRun(int seed = 1)
		{
			BootToLobby();
			// Seeding Unity's random numbers makes the track's pattern picks repeat from run to
			// run.
			Random.InitState(seed);
			Run("call LobbyUIManager.OnClick_StartGame");
			Assert.True(RunUntil(() => Runner.running, 60));
		}

		// A pattern-table item spawned from the pool on the track, in a lane, some distance ahead of the runner.
		static TomInGameObject Place(string code, float ahead, float lane = 0)
		{
			var data = PatternItemDataManager.Instance.GetPatternItemData(code);
			// posY comes from the pattern table, and the lane is the x position (-1, 0 or 1); the
			// item is parented to the track node under that position.
			var pos = new Vector3(lane, data.posY, Z + ahead);
			return DynamicPlatform.Instance.AddItem(data, pos, data.type, DynamicPlatform.Instance.GetNode(pos).transform).GetComponent<TomInGameObject>();
		}

		// A parked bus of the pool in a lane ahead.
		static Bus ParkBus(float ahead, float lane)
		{
			var pos = new Vector3(lane, 0, Z + ahead);
			var bus = DynamicPlatform.Instance.defaultPool.Spawn("BusStatic").GetComponent<Bus>();
			bus.transform.parent = DynamicPlatform.Instance.GetNode(pos).transform;
			bus.Init(pos, 0, "BusStatic", false);
			return bus;
		}

		/// <summary>
		/// Steps with RunUntil's default frame limit and is false if the runner dies first.
		/// </summary>
		static bool RunTo(float z) => RunUntil(() => Z >= z || Runner.isDead) && !Runner.isDead;

		/// <summary>
		/// Ids of the item gauges shown in the run, in grid order.
		/// </summary>
		static int[] Gauges => Live<InGameItemList>().i_tfmGrid.GetComponentsInChildren<InGameItem>().Select(i => i.ID).ToArray();

		[Fact]
		public void Start_button_runs_after_the_countdown_with_the_toy_ahead_streaming_track_and_counting()
		{
			BootToLobby();
			Run("call LobbyUIManager.OnClick_StartGame");
			// After 20 frames the game is PLAYING but the runner is still in its countdown; it
			// sets off within 10 more.
			Engine.RunFrames(20);
			Assert.Equal(InGameManager.STATE.PLAYING, InGameManager.Instance.GetState());
			Assert.False(Runner.running);
			Assert.True(RunUntil(() => Runner.running, 10));
			var friend = Live<TomFriendController>();
			Assert.True(friend.running && friend.GetPlatformPos().z > Z);
			Assert.StartsWith("T_DOGTOY_BONE", ((TomInGameManager)InGameManager.Instance).i_objToyHolder.transform.GetChild(0).name);
			float trackEnd = DynamicPlatform.Instance.TheLatest().GetMax().z;

			Assert.True(RunTo(55));
			Assert.True(friend.GetPlatformPos().z > Z);
			// The track has grown and now reaches at least 130 units past the runner.
			Assert.True(DynamicPlatform.Instance.TheLatest().GetMax().z > trackEnd && DynamicPlatform.Instance.TheLatest().GetMax().z >= Z + 130);
			// Score follows distance, within 2 below it.
			Assert.InRange(Data.Score, (long)Z - 2, (long)Z);
			Assert.True(Data.Coin > 0);
			Assert.Equal((Data.Score.ToString(), Data.Coin.ToString()), (Live<Running>().i_txtScore.text, Live<Running>().i_txtCoin.text));
			// The second mission counts coins, so its progress equals the coin count.
			Assert.Equal(Data.Coin, MissionManager.Instance.CurrentMissionSet.MissionList[1].ProgressCount);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Swipes_and_arrow_keys_steer_jump_and_roll_and_a_double_tap_with_no_ride_ticket_blinks()
		{
			StartRun();
			Run("swipe left");
			// From lane -1, two right presses 8 frames apart reach lane 1.
			Assert.True(RunUntil(() => Runner.GetPlatformPos().x == -1, 15));
			Run("key RightArrow");
			Engine.RunFrames(8);
			Run("key RightArrow");
			Assert.True(RunUntil(() => Runner.GetPlatformPos().x == 1, 15));
			Run("swipe left");
			Assert.True(RunUntil(() => Runner.GetPlatformPos().x == 0, 15));

			// A double tap without a ride ticket leaves the runner on foot and blinks the disabled
			// ticket gauge.
			Run("tap");
			Run("tap");
			Assert.Equal(TomRunnerController.MOVING_TYPE.FOOT, Runner.m_movingType);
			Assert.True(Live<InGameItem>().IsDisable && Live<InGameItem>().ID == (int)ITEM_PREDEFINED_ID.T_USE_RIDE);

			Assert.True(RunTo(58));
			Run("swipe up");
			Assert.True(RunUntil(() => Runner.GetPlatformPos().y > 2, 10));
			// The jump counts for the first mission.
			Assert.Equal(1, MissionManager.Instance.CurrentMissionSet.MissionList[0].ProgressCount);
			Assert.True(RunUntil(() => Runner.isGrounded, 30));
			Run("key DownArrow");
			Assert.True(Runner.IsAnimating("Sliding0") || Runner.IsAnimating("Sliding1"));
			Assert.True(RunTo(66));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void A_double_tap_rides_on_a_ticket_that_survives_a_crash_or_runs_out_and_then_cools_down()
		{
			StartRun();
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.T_USE_RIDE, 2);
			var ride = new System.Func<RunningData.RunningItemState.State>(() => GameDataManager.Instance.GetRunningItemState((int)ITEM_PREDEFINED_ID.RIDE).CurrentState);
			Run("tap");
			Run("tap");
			Assert.Equal(TomRunnerController.MOVING_TYPE.BOARD, Runner.m_movingType);
			Assert.Equal(new[] { (int)ITEM_PREDEFINED_ID.T_USE_RIDE }, Gauges);
			// The bus knocks the runner off the board without killing it, and the ride goes into
			// INHIBIT.
			ParkBus(12, 0);
			Assert.True(RunUntil(() => Runner.m_movingType == TomRunnerController.MOVING_TYPE.FOOT, 30));
			Assert.False(Runner.isDead);
			Assert.Equal(RunningData.RunningItemState.State.INHIBIT, ride());
			// A double tap during INHIBIT uses no ticket, so one of the two is left.
			Run("tap");
			Run("tap");
			Assert.Equal(1, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.T_USE_RIDE));
			Assert.True(RunUntil(() => ride() == RunningData.RunningItemState.State.INVALID, (int)(Data.RideCooltime * 30) + 5));
			Assert.Empty(Gauges);

			// Ten frames a second, unhurt, and no gold pocket in a tunnel to hold the gauge.
			(HostSettings.FrameTime, TomInGameConfig.config.goldPocketPercent) = (0.1f, 0);
			Runner.SetInvicible(1000);
			Run("tap");
			Run("tap");
			Assert.Equal(TomRunnerController.MOVING_TYPE.BOARD, Runner.m_movingType);
			Assert.False(RunUntil(() => Runner.m_movingType != TomRunnerController.MOVING_TYPE.BOARD, (int)(Data.RideTime * 10) - 2));
			Assert.True(RunUntil(() => Runner.m_movingType != TomRunnerController.MOVING_TYPE.BOARD, 4));
			Assert.Equal(RunningData.RunningItemState.State.INHIBIT, ride());
		}

		[Fact]
		public void Track_lays_the_start_pattern_then_harder_ones_by_run_time_and_a_tunnel_with_one_open_gate()
		{
			StartRun(2);
			var builder = DynamicPlatform.Instance.m_builder;
			var start = PlatformDataLoader.Instance.GetPattern("Start");
			for (int i = 0; i < start.Length; i++)
				Assert.Equal(new[] { start[i].path0, start[i].path1, start[i].path2 }, builder.GetPlatformObject((start.Length - 1 - i) * TomInGameConfig.config.patternUnitSize - 0.01f).m_objectsName);

			// Ten frames a second from here, the runner unhurt; every tunnel row may hold the gold pocket. On every frame the
			// pattern follows the run time: very easy, easy from 20 s, normal from 60 s, hard from 120 s; and each piece of
			// track ahead starts in the direction the one before it ends (the curved piece turns the rest).
			(HostSettings.FrameTime, TomInGameConfig.config.goldPocketPercent) = (0.1f, 100);
			Runner.SetInvicible(1000);
			var config = TomInGameConfig.config;
			float RunTime()
			{
				float time = ((TomInGameManager)InGameManager.Instance).m_StartGameTime;
				var type = time >= config.hardPatternTime ? DynamicPlatform.PatternType.Hard : time >= config.normalPatternTime ? DynamicPlatform.PatternType.Normal
					: time >= config.easyPatternTime ? DynamicPlatform.PatternType.Easy : DynamicPlatform.PatternType.VeryEasy;
				Assert.Equal(type, DynamicPlatform.Instance.m_PatternType);
				for (var node = Runner.GetPlatform(); node != DynamicPlatform.Instance.TheLatest(); )
				{
					var next = DynamicPlatform.Instance.GetNode(node.GetMax() + Vector3.forward * 0.01f);
					node.GetTransformedPositionAndTangent(node.GetMax(), out _, out var end, out _);
					next.GetTransformedPositionAndTangent(next.GetMin(), out _, out var begin, out _);
					Assert.InRange(Vector3.Angle(end, begin), 0, 0.1f);
					node = next;
				}
				return time;
			}
			// Waits for 21 s of run time and a tunnel on the track.
			Assert.True(RunUntil(() => RunTime() >= 21 && Object.FindObjectsOfType<TunnelGatesControler>().Length > 0, 550));
			Engine.Frame();
			var gates = Object.FindObjectsOfType<TunnelGatesControler>().Single();
			var mouth = gates.GetComponent<PlatformNode>();
			Assert.Equal(gates.openGateIndex, System.Array.FindIndex(gates.i_objClosedGates, g => !g.activeSelf));
			// Exactly one closed gate is hidden, and it sits at openGateIndex.
			Assert.Equal(1, gates.i_objClosedGates.Count(g => !g.activeSelf));
			var pocket = TomInGameItem.m_items.Single(i => i.m_type == TomInGameObject.TYPE.GoldPocket).GetPlatformPos();
			// The pocket lies in the open gate's lane (gate 0, 1, 2 maps to lanes -1, 0, 1) and
			// inside the tunnel's mouth node.
			Assert.Equal(gates.openGateIndex - 1, pocket.x);
			Assert.True(mouth.Contains(pocket));
			// Inside the tunnel the camera takes the tunnel view of the runner's lane, after it the run view.
			var camera = InGameManager.Instance.GetComponent<Animator>();
			Assert.True(RunUntil(() => RunTime() > 0 && camera.GetCurrentAnimatorStateInfo(0).IsName("TunnelView"), 150));
			Assert.Equal("tunnel_mini", Runner.GetPlatform().name);
			Assert.True(RunUntil(() => RunTime() > 0 && camera.GetCurrentAnimatorStateInfo(0).IsName("CameraRun"), 60));
			Assert.True(RunUntil(() => RunTime() >= config.hardPatternTime, 1200));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void A_red_bus_line_changes_lane_and_meets_the_runner_where_the_pattern_put_it()
		{
			StartRun();
			Runner.SetInvicible(100);
			var target = new Vector3(1, 0, Z + 100);
			var line = new Bus[3];
			DynamicPlatform.Instance.m_builder.SetBus(DynamicPlatform.Instance.GetNode(target).transform, new[] { "SB" }, ref line, 2, target, new PlatformBuilder.PlatformObject { m_objs = new TomInGameObject[3] });
			// The line's head is the bus whose next is the placed bus; it starts in lane 0 more
			// than 50 units past the target.
			var head = Object.FindObjectsOfType<Bus>().Single(b => b.GetNext() == line[2]);
			Assert.Equal((0f, "BusHead"), (head.GetPlatformPos().x, head.GetBusType()));
			Assert.True(head.GetPlatformPos().z > target.z + 50);
			var tail = line[2];
			var parked = tail.GetTargetPosition() + Vector3.forward * Bus.carLength;
			// A parked bus one car length past the tail ends the line, so the tail has no next.
			DynamicPlatform.Instance.m_builder.SetBus(DynamicPlatform.Instance.GetNode(parked).transform, new[] { "BS" }, ref line, 2, parked, new PlatformBuilder.PlatformObject { m_objs = new TomInGameObject[3] });
			Assert.Null(tail.GetNext());
			Assert.Equal(1, line[2].GetPlatformPos().x);

			Assert.True(RunTo(target.z));
			Assert.Equal(1, head.GetPlatformPos().x);
			// On reaching the target, the head has changed to lane 1 within 1.5 of the target,
			// with the tail one car length further on in the same lane.
			Assert.InRange(head.GetPlatformPos().z, target.z - 1.5f, target.z + 1.5f);
			Assert.Equal((1f, head.GetPlatformPos().z + Bus.carLength), (tail.GetPlatformPos().x, tail.GetPlatformPos().z));
		}

		[Theory]
		[InlineData("BigCoin")]
		[InlineData("Shoes")]
		[InlineData("RandomBox")]
		[InlineData("Spring")]
		[InlineData("DailyItem")]
		[InlineData("WeeklyItem")]
		[InlineData("DoubleScore")]
		public void A_pickup_in_the_runners_lane_pays(string code)
		{
			StartRun();
			var item = (TomInGameItem)Place(code, 6);
			// The item six units ahead is consumed within 20 frames and hidden 3 frames later;
			// each code then has its own effect.
			Assert.True(RunUntil(() => !item.IsActiveItem, 20));
			Engine.RunFrames(3);
			Assert.False(item.gameObject.activeSelf);
			Assert.True(code switch
			{
				"BigCoin" => Data.Coin == 1,
				"Shoes" => Runner.m_movingType == TomRunnerController.MOVING_TYPE.SHOES && Gauges.Contains((int)ITEMS.BIGFOOT),
				"RandomBox" => MysteryBoxManager.Instance.PopMysteryBox() != null,
				"Spring" => Runner.GetJumpType() == TomRunnerController.JUMPTYPE.POGO && TomInGameItem.m_items.Count(i => i.m_type == TomInGameObject.TYPE.Coin && i.GetPlatformPos().y > 2) > 10,
				"DailyItem" => DailyMissionDataManager.Instance.ObtainLetterCount == 1,
				"WeeklyItem" => WeeklyEventManager.Instance.ObtainItemCount == 1,
				"DoubleScore" => Data.ScoreMultiplier == 2 && Gauges.Contains((int)ITEM_PREDEFINED_ID.DOUBLE_COIN),
				_ => false,
			});
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void A_magnet_pulls_coins_counts_its_mission_shows_its_gauge_and_expires()
		{
			// A player on the second mission set: roll, get a magnet in a run, score.
			PlayerPrefs.SetString("FirstRun", "1");
			PlayerPrefs.SetString("MissionProgress", "1,2,0,0,0");
			StartRun();
			var missions = MissionManager.Instance.CurrentMissionSet.MissionList;
			Place("Magnet", 6);
			// A coin in lane -1 is pulled in while the runner stays in lane 0.
			var coin = (TomInGameItem)Place("Coin", 14, -1);
			Assert.True(RunUntil(() => Gauges.Contains((int)ITEM_PREDEFINED_ID.MAGNET), 20));
			Assert.Contains(Object.FindObjectsOfType<TomInGameEffect>(), e => e.name.StartsWith("FX_Magnet"));
			Assert.True(RunUntil(() => !coin.IsActiveItem, 30));
			Assert.Equal(0, Runner.GetPlatformPos().x);
			Run("key DownArrow");
			// The roll and the magnet each count toward one of the set's first two missions.
			Assert.Equal((1L, 1L), (missions[0].ProgressCount, missions[1].ProgressCount));

			HostSettings.FrameTime = 0.1f;
			Runner.SetInvicible(1000);
			float duration = GameDataManager.Instance.GetInstantItemDuration((int)ITEM_PREDEFINED_ID.MAGNET);
			// At ten frames a second the magnet stays valid for duration*10-10 frames and ends
			// within 20 more; on the next frame its gauge and effect are gone.
			Assert.False(RunUntil(() => !GameDataManager.Instance.RunningItemValidity((int)ITEM_PREDEFINED_ID.MAGNET), (int)(duration * 10) - 10));
			Assert.True(RunUntil(() => !GameDataManager.Instance.RunningItemValidity((int)ITEM_PREDEFINED_ID.MAGNET), 20));
			Engine.Frame();
			Assert.Empty(Gauges);
			Assert.DoesNotContain(Object.FindObjectsOfType<TomInGameEffect>(), e => e.name.StartsWith("FX_Magnet"));
		}

		[Fact]
		public void A_gold_pocket_pays_a_coin_a_tap_then_its_end_burst_and_the_run_goes_on_in_the_same_shoes()
		{
			StartRun();
			Runner.SetInvicible(100);
			Place("Shoes", 4);
			Place("GoldPocket", 10);
			// Shoes first, then the pocket; the runner enters the pocket within 20 frames.
			Assert.True(RunUntil(() => Runner.IsGoldPocket, 20));
			long start = Data.Coin;
			for (int i = 0; i < 5; i++)
			{
				Run("tap");
				Engine.RunFrames(3);
			}
			// One pocket coin object plus one per tap.
			Assert.Equal(1 + 5, Object.FindObjectsOfType<GoldPocketCoin>().Length);
			Assert.True(RunUntil(() => !Runner.IsGoldPocket, 150));
			long tapped = Data.Coin - start;
			Assert.True(tapped >= 5);
			// After the pocket, at least the five tapped coins are paid, then the end burst adds
			// goldPocketCoin more within 90 frames.
			Assert.True(RunUntil(() => Data.Coin - start >= tapped + TomInGameConfig.config.goldPocketCoin, 90));
			Assert.True(Runner.running && Runner.m_movingType == TomRunnerController.MOVING_TYPE.SHOES);
			Assert.True(RunTo(Z + 10));
		}

		[Fact]
		public void Starting_boosters_each_take_one_from_the_inventory_and_start_the_run_boosted()
		{
			BootToLobby();
			var boosters = new[] { ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, ITEM_PREDEFINED_ID.T_RIDE_TIME_BOOSTER, ITEM_PREDEFINED_ID.T_RIDE_COOLTIME_REDUCER };
			foreach (var id in boosters) Inventory.Instance.AddItem(id, 2);
			Run("call LobbyUIManager.OnClick_StartGame");
			Assert.True(RunUntil(() => Runner.running, 60));
			Assert.Equal(4, Object.FindObjectsOfType<StartingPointItem>().Length);
			// Uses each booster once and the head start a second time, leaving 1, 0, 1 and 1.
			for (int i = 0; i < 4; i++) Run($"call StartingPointItem[{i}].OnClick_Use");
			Run("call StartingPointItem[1].OnClick_Use");
			Assert.Equal(new long[] { 1, 0, 1, 1 }, boosters.Select(id => Inventory.Instance.GetItemCount(id)));
			// Score doubles, ride time becomes 35 and cooldown 1.5.
			Assert.Equal((2L, 35f, 1.5f), (Data.ScoreMultiplier, Data.RideTime, Data.RideCooltime));

			// Two mega head starts: a jetpack for the base time plus the delta, with a coin trail at its height.
			Assert.Equal(TomRunnerController.MOVING_TYPE.JETPACK, Runner.m_movingType);
			Assert.Contains(TomInGameItem.m_items, i => i.m_type == TomInGameObject.TYPE.Coin && i.GetPlatformPos().y == TomInGameConfig.config.jetpackJumpHeight);
			float seconds = EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Base") + EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Delta");
			// Two head starts last base plus delta seconds; at 30 frames a second the jetpack ends
			// within 3 frames either side of that.
			Assert.False(RunUntil(() => Runner.m_movingType != TomRunnerController.MOVING_TYPE.JETPACK, (int)(seconds * 30) - 3));
			Assert.True(RunUntil(() => Runner.m_movingType != TomRunnerController.MOVING_TYPE.JETPACK, 6));
		}

		[Fact]
		public void A_side_hit_bounces_back_a_lane_and_a_head_on_hit_kills_and_opens_the_continue_panel()
		{
			StartRun();
			// A bus in lane 1 three units ahead: moving into it bounces the runner back to lane 0,
			// alive.
			ParkBus(3, 1);
			Run("key RightArrow");
			Assert.True(RunUntil(() => Runner.GetPlatformPos().x > 0.3f, 10));
			Assert.True(RunUntil(() => Runner.GetPlatformPos().x == 0, 20));
			Assert.False(Runner.isDead);

			var bus = ParkBus(12, 0);
			Assert.True(RunUntil(() => Runner.isDead, 30));
			Assert.True(Live<Continue>().gameObject.activeSelf);
			Assert.Equal(RunningData.State.DEAD, Data.CurrentState);
			Engine.RunFrames(30);
			// After the head-on crash, the bus's near end rests 0 to 2 units ahead of the runner.
			Assert.InRange(bus.GetPlatformPos().z - Bus.carLength / 2 - Z, 0, 2);
		}

		[Fact]
		public void Continuing_with_peanuts_revives_the_runner_unhurt_for_a_while_at_a_rising_price()
		{
			StartRun();
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 3);
			ParkBus(12, 0);
			Assert.True(RunUntil(() => Runner.isDead, 30));
			// The first revive costs one peanut, leaving two of the three.
			Assert.Equal("x1", Live<Continue>().i_txtCost.text);
			Run("call Continue.OnClick_SaveMe");
			Assert.Equal(2, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT));
			Assert.False(Live<Continue>().gameObject.activeSelf);
			Assert.True(RunUntil(() => Runner.running, 20));

			// The revived runner passes a bus eight units ahead unhurt.
			ParkBus(8, 0);
			Assert.True(RunTo(Z + 20));
			Engine.RunFrames(60);
			ParkBus(12, 0);
			Assert.True(RunUntil(() => Runner.isDead, 30));
			// The next death costs two.
			Assert.Equal("x2", Live<Continue>().i_txtCost.text);
		}

		[Fact]
		public void Lanes_stop_at_the_edges_and_a_jump_pressed_just_before_landing_is_kept()
		{
			StartRun();
			// Lanes clamp at -1 and 1: two lefts stay at -1, and rights stop at 1.
			var lanes = new[] { -1, -1, 1, 1, 1, 1, -1 }.Select(step =>
			{
				if (step < 0) Runner.Left(); else Runner.Right();
				Engine.RunFrames(7);
				return Runner.GetPlatformPos().x;
			});
			Assert.Equal(new[] { -1f, -1, 0, 1, 1, 1, 0 }, lanes);

			Runner.Up();
			Assert.True(RunUntil(() => Runner.isGoingDown, 20));
			// A jump pressed while falling from high up is dropped, so after landing the jump type
			// is NONE.
			Runner.Up();
			Assert.True(RunUntil(() => Runner.isGrounded, 20));
			Engine.RunFrames(2);
			Assert.Equal(TomRunnerController.JUMPTYPE.NONE, Runner.GetJumpType());

			Runner.Up();
			Assert.True(RunUntil(() => Runner.isGoingDown && Runner.GetPlatformPos().y < 0.8f, 30));
			// Pressed below a height of 0.8 while falling, it is kept and fires on landing as
			// NORMAL.
			Runner.Up();
			Assert.True(RunUntil(() => Runner.isGrounded, 5));
			Engine.RunFrames(2);
			Assert.Equal(TomRunnerController.JUMPTYPE.NORMAL, Runner.GetJumpType());
		}
	}
}

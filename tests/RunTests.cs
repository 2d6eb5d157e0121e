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
	public class RunTests : GameTest
	{
		static TomRunnerController Runner => Live<TomRunnerController>();
		static RunningData Data => GameDataManager.Instance.RunningData;
		static float Z => Runner.GetPlatformPos().z;

		// Boots, presses the lobby's start button and waits for the runner to set off.
		void StartRun(int seed = 1)
		{
			BootToLobby();
			Random.InitState(seed);
			Run("call LobbyUIManager.OnClick_StartGame");
			Assert.True(RunUntil(() => Runner.running, 60));
		}

		// A pattern-table item spawned from the pool on the track, in a lane, some distance ahead of the runner.
		static TomInGameObject Place(string code, float ahead, float lane = 0)
		{
			var data = PatternItemDataManager.Instance.GetPatternItemData(code);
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

		static bool RunTo(float z) => RunUntil(() => Z >= z || Runner.isDead) && !Runner.isDead;

		static int[] Gauges => Live<InGameItemList>().i_tfmGrid.GetComponentsInChildren<InGameItem>().Select(i => i.ID).ToArray();

		[Fact]
		public void Start_button_runs_after_the_countdown_with_the_toy_ahead_streaming_track_and_counting()
		{
			BootToLobby();
			Run("call LobbyUIManager.OnClick_StartGame");
			Engine.RunFrames(20);
			Assert.Equal(InGameManager.STATE.PLAYING, InGameManager.Instance.GetState());
			Assert.False(Runner.running);
			Assert.True(RunUntil(() => Runner.running, 10));
			var friend = Live<TomFriendController>();
			Assert.True(friend.running && friend.GetPlatformPos().z > Z);
			Assert.StartsWith("T_DOGTOY_BONE", ((TomInGameManager)InGameManager.Instance).i_objToyHolder.transform.GetChild(0).name);
			float trackEnd = DynamicPlatform.Instance.TheLatest().GetMax().z;

			Assert.True(RunTo(55));
			Assert.False(Runner.isDead);
			Assert.True(friend.GetPlatformPos().z > Z);
			Assert.True(DynamicPlatform.Instance.TheLatest().GetMax().z > trackEnd && DynamicPlatform.Instance.TheLatest().GetMax().z >= Z + 130);
			Assert.InRange(Data.Score, (long)Z - 2, (long)Z);
			Assert.True(Data.Coin > 0);
			Assert.Equal((Data.Score.ToString(), Data.Coin.ToString()), (Live<Running>().i_txtScore.text, Live<Running>().i_txtCoin.text));
			Assert.Equal(Data.Coin, MissionManager.Instance.CurrentMissionSet.MissionList[1].ProgressCount);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Swipes_and_arrow_keys_steer_jump_and_roll_and_a_double_tap_rides_or_blinks()
		{
			StartRun();
			Run("swipe left");
			Assert.True(RunUntil(() => Runner.GetPlatformPos().x == -1, 15));
			Run("key RightArrow");
			Engine.RunFrames(8);
			Run("key RightArrow");
			Assert.True(RunUntil(() => Runner.GetPlatformPos().x == 1, 15));
			Run("swipe left");
			Assert.True(RunUntil(() => Runner.GetPlatformPos().x == 0, 15));

			Run("tap");
			Run("tap");
			Assert.Equal(TomRunnerController.MOVING_TYPE.FOOT, Runner.m_movingType);
			Assert.True(Live<InGameItem>().IsDisable && Live<InGameItem>().ID == (int)ITEM_PREDEFINED_ID.T_USE_RIDE);

			Assert.True(RunTo(58));
			Run("swipe up");
			Assert.True(RunUntil(() => Runner.GetPlatformPos().y > 2, 10));
			Assert.Equal(1, MissionManager.Instance.CurrentMissionSet.MissionList[0].ProgressCount);
			Assert.True(RunUntil(() => Runner.isGrounded, 30));
			Run("key DownArrow");
			Assert.True(Runner.IsAnimating("Sliding0") || Runner.IsAnimating("Sliding1"));
			Assert.True(RunTo(66));

			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.T_USE_RIDE);
			Run("tap");
			Run("tap");
			Assert.Equal(TomRunnerController.MOVING_TYPE.BOARD, Runner.m_movingType);
			Assert.Equal(0, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.T_USE_RIDE));
			Assert.Equal(new[] { (int)ITEM_PREDEFINED_ID.T_USE_RIDE }, Gauges);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Track_lays_the_start_pattern_then_harder_ones_by_run_time_and_a_tunnel_with_one_open_gate()
		{
			StartRun(2);
			var builder = DynamicPlatform.Instance.m_builder;
			var start = PlatformDataLoader.Instance.GetPattern("Start");
			for (int i = 0; i < start.Length; i++)
				Assert.Equal(new[] { start[i].path0, start[i].path1, start[i].path2 }, builder.GetPlatformObject((start.Length - 1 - i) * TomInGameConfig.config.patternUnitSize - 0.01f).m_objectsName);
			Assert.Equal(DynamicPlatform.PatternType.VeryEasy, DynamicPlatform.Instance.m_PatternType);

			// Ten frames a second from here, the runner unhurt; every tunnel row may hold the gold pocket.
			(HostSettings.FrameTime, TomInGameConfig.config.goldPocketPercent) = (0.1f, 100);
			Runner.SetInvicible(1000);
			Assert.True(RunUntil(() => ((TomInGameManager)InGameManager.Instance).m_StartGameTime >= 21, 250));
			Assert.Equal(DynamicPlatform.PatternType.Easy, DynamicPlatform.Instance.m_PatternType);
			Assert.True(RunUntil(() => Object.FindObjectsOfType<TunnelGatesControler>().Length > 0, 300));
			Engine.Frame();
			var gates = Object.FindObjectsOfType<TunnelGatesControler>().Single();
			var mouth = gates.GetComponent<PlatformNode>();
			Assert.Equal(gates.openGateIndex, System.Array.FindIndex(gates.i_objClosedGates, g => !g.activeSelf));
			Assert.Equal(1, gates.i_objClosedGates.Count(g => !g.activeSelf));
			var pocket = TomInGameItem.m_items.Single(i => i.m_type == TomInGameObject.TYPE.GoldPocket).GetPlatformPos();
			Assert.Equal(gates.openGateIndex - 1, pocket.x);
			Assert.True(mouth.Contains(pocket));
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
			var head = Object.FindObjectsOfType<Bus>().Single(b => b.GetNext() == line[2]);
			Assert.Equal((0f, "BusHead"), (head.GetPlatformPos().x, head.GetBusType()));
			Assert.True(head.GetPlatformPos().z > target.z + 50);

			Assert.True(RunTo(target.z));
			Assert.Equal(1, head.GetPlatformPos().x);
			Assert.InRange(head.GetPlatformPos().z, target.z - 1.5f, target.z + 1.5f);
			Assert.Equal((1f, head.GetPlatformPos().z + Bus.carLength), (line[2].GetPlatformPos().x, line[2].GetPlatformPos().z));
		}
	}
}

// The scenes the game loads, laid out as the engine's scene files would: root objects with the game's components and
// the references the scene fill can't guess (named objects, pool prefabs, lists, inactive objects). Art is blank.
using System;
using System.Linq;
using System.Reflection;
using PathologicalGames;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using tangent.tomrun.loading;
using tangent.tomrun.resource;
using tangent.tomrun.sound;
using tangent.tomrun.ui;
using tangent.tomrun.ui.common;
using tangent.tomrun.ui.game;
using tangent.tomrun.ui.game.running;
using tangent.tomrun.ui.lobby;
using tangent.tomrun.ui.lobby.character_setting;
using tangent.tomrun.ui.lobby.main;
using tangent.tomrun.ui.lobby.mission;
using tangent.tomrun.ui.lobby.ranking;
using tangent.tomrun.ui.lobby.store;
using tangent.tomrun.ui.popup;
using tangent.tomrun.ui.sprite;
using tangent.tomrun.www;

namespace Example
{
	/// <summary>
	/// Builds the game's scenes in code. Register names each scene's builder and registers the
	/// model prefabs; each builder creates root objects, sets their fields and hands template
	/// objects to Engine.RegisterPrefab.
	/// </summary>
	public static class Scenes
	{
		/// <summary>
		/// The scene Program starts with; its builder makes the permission check objects.
		/// </summary>
		public const string First = "Permission";

		/// <summary>
		/// MainScene parses each name as a TomInGameObject.TYPE member with a case-sensitive
		/// Enum.Parse, so a name without a matching member throws there.
		/// </summary>
		const string Items = "Coin BigCoin Magnet Shoes DoubleScore Jetpack GoldPocket Spring RandomBox DailyItem WeeklyItem CashItem"
			+ " LeftBridge RightBridge MiniBridge";
		const string Obstacles = "JumpObstacle SlideObstacle SlideObstacle2 Fence3 LongBench LongBenchJumpCoin Slope";
		/// <summary>
		/// Separated by '|' rather than spaces because several names contain a space, such as
		/// "forest_ground 1".
		/// </summary>
		const string Platforms = "start|forest_ground 1|forest_ground 2|forest_ground 3|cave|ground_curved|"
			+ "ground_main_bisket 1|ground_main_bisket 2|ground_main_bisket 3|"
			+ "ground_main_Cheese 1|ground_main_Cheese 2|ground_main_Cheese 3|ground_main_pinkcake 1|ground_main_pinkcake 2|ground_main_pinkcake 3|"
			+ "ground_main_RollCake 1|ground_main_RollCake 2|ground_main_RollCake 3|pudding_ground 1|pudding_ground 2|pudding_ground 3|"
			+ "ground_main_type_B|ground_main_type_B2|ground_main_type_C|ground_main_type_C2|tunnel_mini 1|tunnel_mini";
		/// <summary>
		/// Space-separated; each name becomes a child of the effect pool.
		/// </summary>
		const string Effects = "angelwing SplashEffect FX_Magnet FX_StarTrail FX_coin_gain FX_Item_Gain FX_Smoke_explosion FX_Smoke_smash"
			+ " FX_Bike_Sliding FX_GoldPocket_Coin_Explosion";
		/// <summary>
		/// Separated by '|' because the bone names contain spaces; each becomes a direct child of a
		/// model.
		/// </summary>
		const string Bones = "Bip001|Bip001 Spine1|Bip001 Head|Bip001 HeadNub|Bip001 L Foot|Bip001 R Foot|Dummy001|Point_Jetpack|Bone_Gold|Dummy_trophy";

		public static void Register()
		{
			Physics.queriesHitTriggers = false;  // the project's physics setting: the runner's rays pass through pickups
			Engine.RegisterScene(First, Permission);
			Engine.RegisterScene("Loading", Loading);
			Engine.RegisterScene("Main", MainScene);
			Engine.RegisterScene("Restart", () => Ui<Restart>("Restart"));
			// Four characters with five variants each make twenty models, "Character/ch0_0" to
			// "Character/ch3_4", each with every bone child and an AnimatorProcessor.
			for (int c = 0; c < 4; c++)
				for (int k = 0; k < 5; k++) Model("Character/ch" + c + "_" + k, Bones.Split('|')).AddComponent<AnimatorProcessor>();
			// Each of the four wings has a second model with the "_ui" suffix.
			for (int v = 0; v < 4; v++) { Model("Wing/wing" + v); Model("Wing/wing" + v + "_ui"); }
			Model("Toy/T_DOGTOY_BONE", Bones.Split('|'));
		}

		// A UI object (RectTransform), optionally holding a component.
		public static GameObject Ui(string name, Transform parent = null, bool active = true)
		{
			// A RectTransform from the start makes it a UI object; passing false to SetParent
			// keeps its local position rather than its world one.
			var go = new GameObject(name, typeof(RectTransform));
			if (parent != null) go.transform.SetParent(parent, false);
			// The active state is set before Ui<T> adds its component, so a component on an
			// inactive object gets Awake only once the object becomes active in the hierarchy.
			go.SetActive(active);
			return go;
		}

		public static T Ui<T>(string name, Transform parent = null, bool active = true) where T : Component => Ui(name, parent, active).AddComponent<T>();

		// A 3D object holding the given components.
		static GameObject Node(string name, Transform parent, params Type[] components)
		{
			var go = new GameObject(name, components);
			if (parent != null) go.transform.SetParent(parent, false);
			return go;
		}

		static GameObject Model(string path, params string[] children)
		{
			// The object is named after the part past the first slash ("Character/ch0_0" gives
			// "ch0_0") and registered under the full path with the "ArtResources/Prefabs/" prefix.
			var go = Node(path.Substring(path.IndexOf('/') + 1), null, typeof(Animator));
			foreach (var child in children) Node(child, go.transform);
			Engine.RegisterPrefab("ArtResources/Prefabs/" + path, go);
			return go;
		}

		// An object the scene refers to as a prefab asset (a template for copies).
		static GameObject Prefab(GameObject go)
		{
			// The key is the object's name with the "Prefabs/" prefix, for example
			// "Prefabs/LanguageItem".
			Engine.RegisterPrefab("Prefabs/" + go.name, go);
			return go;
		}

		// A pool prefab: the component of the track type, with a box collider on itself or on a child.
		static T Solid<T>(string name, Transform pool, Vector3 size, bool colliderChild = false) where T : TomInGameObject
		{
			// The component of type T sits on the object itself, under the given pool.
			var go = Node(name, pool, typeof(T));
			// With colliderChild, the box goes on a "Body" child, so that child can be moved or
			// rotated apart from the object, as Slope's is.
			var box = (colliderChild ? Node("Body", go.transform) : go).AddComponent<BoxCollider>();
			box.size = size;
			// Raising the centre by half the height puts the box's bottom at the local origin: a
			// height of 1.5 spans 0 to 1.5.
			box.center = Vector3.up * size.y / 2;
			return go.GetComponent<T>();
		}

		// A tab manager with its tab windows, each with its tab button.
		static T Manager<T>(string name, Transform parent, bool active, params Type[] tabs) where T : TabManager
		{
			var manager = Ui<T>(name, parent, active);
			// Each tab type gets a window object named after the type and a sibling "NameButton"
			// object holding a Button and a TabButton; windows are listed in the order the types
			// are passed.
			manager.i_listTabWindow = tabs.Select(type =>
			{
				var tab = (TabWindow)Ui(type.Name, manager.transform).AddComponent(type);
				tab.i_objTabButton = Ui<Button>(type.Name + "Button", manager.transform).gameObject.AddComponent<TabButton>();
				return tab;
			}).ToList();
			return manager;
		}

		// A component whose widgets sit in its panel object, hidden at start: what the scene fill would make, made in the panel.
		static void Panel(Component c, string panelField)
		{
			// The panel is created inactive under the component, so every widget made under it
			// stays inactive until the panel is shown.
			var panel = Ui(panelField, c.transform, false);
			// Only public instance fields that are still null are filled, of type GameObject or a
			// non-abstract Component type; fields set beforehand keep their values.
			foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				if (f.GetValue(c) == null && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)) && !f.FieldType.IsAbstract)
				{
					// The field named like the panel gets the panel itself; every other field gets
					// a new child of the panel named after the field.
					var go = f.Name == panelField ? panel : Ui(f.Name, panel.transform);
					// A GameObject field takes the object, a Transform or RectTransform field
					// takes its transform, and any other component type gets a new component of
					// that type on it.
					f.SetValue(c, f.FieldType == typeof(GameObject) ? go
						: typeof(Transform).IsAssignableFrom(f.FieldType) ? go.transform : go.AddComponent(f.FieldType));
				}
		}

		// The mission list: its children are the mission rows only.
		static void Missions(Transform parent)
		{
			var missions = Ui("Missions", parent).transform;
			// The title and multiplier are siblings of the list under Missions, not its children.
			var list = Ui<SubMissionList>("List", missions);
			list.i_txtMission = Ui<Text>("Title", missions);
			list.i_txtScoreMultiplier = Ui<Text>("Multiplier", missions);
			// Three rows, each given a reference back to the list.
			for (int i = 0; i < 3; i++) Ui<SubMissionItem>("Mission" + i, list.transform).m_SubMissionList = list;
		}

		// The run's HUD: running-item gauge slots (an icon, a gauge in its frame, the disabled mark, the count), the
		// starting boosters' grid and button prefab (they slide in from the left edge), the hidden debug buttons.
		// (Two grids, so the scene fill gives neither to another screen's grid field.)
		static void RunHud(Transform gameCanvas)
		{
			// Searched with inactive objects included; MainScene calls this after Panel has built
			// Running's widgets.
			var running = gameCanvas.GetComponentInChildren<Running>(true);
			var gauges = Ui<GridLayoutGroup>("Grid", running.i_objInGameItemList.transform).transform;
			running.i_objInGameItemList.i_tfmGrid = gauges;
			// Five inactive slots. Children are appended in order, so GetChild(i) is the item just
			// made, and its gauge image sits in a "Frame" child.
			for (int i = 0; i < 5; i++) Ui<InGameItem>("Item" + i, gauges, false).i_imgGauge = Ui<Image>("Gauge", Ui("Frame", gauges.GetChild(i)).transform);
			var boosters = running.i_objStartingPointItemList;
			boosters.i_tfmGrid = Ui<GridLayoutGroup>("Grid", boosters.transform).transform;
			boosters.i_objItem = Prefab(Ui<StartingPointItem>("StartingPointItem").gameObject);
			boosters.i_fLeft_X = -100;
			boosters.i_fRight_X = 60;
			// The debug buttons' object is created inactive directly on the game canvas.
			Ui<TestPlay>("TestPlay", gameCanvas, false);
		}

		static void Permission()
		{
			Ui<CheckPermission>("CheckPermission");
			// The popup starts inactive next to the permission check.
			Ui<PermissionPopup>("PermissionPopup", null, false);
		}

		static void Loading()
		{
			var global = Ui("Global");
			// Five managers share the one "Global" object, which Loading later gets as
			// i_objGlobal.
			foreach (var type in new[] { typeof(ResourcePreLoader), typeof(BackButtonHandler), typeof(PlayerPrefsSaveManager), typeof(WWWManager),
				typeof(NetworkTimeManager) })
				global.AddComponent(type);
			Ui<SharedData>("SharedData");
			Ui<GameCenterManager>("GameCenterManager");
			Ui<LocalizeInitializer>("LocalizeInitializer");
			Ui<LoadData>("LoadData");
			var canvas = Ui("Canvas").transform;
			Ui<Logo>("Logo", canvas);
			var loading = Ui<Loading>("Loading", canvas);
			loading.i_objGlobal = global;
			// The hidden container is a plain object under Global.
			loading.i_objHiddenObjectContainer = Node("HiddenObjectContainer", global.transform);
			loading.i_objLoadingUI = Ui("LoadingUI", canvas);
			loading.i_objLoadingText = Ui<Text>("Tip", loading.i_objLoadingUI.transform).gameObject;
			loading.sliderLoading = Ui<Slider>("Slider", loading.i_objLoadingUI.transform);
			loading.i_txtVersion = Ui<Text>("Version", loading.i_objLoadingUI.transform);
			// The terms of use start hidden, with only a title text.
			loading.i_objTermsOfUser = Ui("TermsOfUse", canvas, false);
			Ui<Text>("Title", loading.i_objTermsOfUser.transform).text = "Terms of use";
			Ui<GDPR>("GDPR", canvas, false);
			// The loading scene gets its own hidden more-games panel; MainScene makes another
			// under the lobby canvas.
			MoreGames(canvas);
		}

		static Tangent_MoreGameManager MoreGames(Transform parent)
		{
			var moreGame = Ui<Tangent_MoreGameManager>("MoreGame", parent, false);
			// Three icons are added to the manager's gameIconInfos list, in order.
			for (int i = 0; i < 3; i++) moreGame.gameIconInfos.Add(Ui<Tangent_MoreGameIcon>("Icon" + i, moreGame.transform));
			return moreGame;
		}

		static void MainScene()
		{
			// In-game world: the pools wake before the register that fills "Default".
			Node("DefaultPool", null, typeof(SpawnPool));
			// One child per effect name, each with a TomInGameEffect, under a second pool that
			// EffectManager gets.
			var fx = Node("EffectPool", null, typeof(SpawnPool)).GetComponent<SpawnPool>();
			foreach (var name in Effects.Split(' ')) Node(name, fx.transform, typeof(TomInGameEffect));
			Ui<EffectManager>("EffectManager").effectPool = fx;
			// The register object is the parent of every platform, item, obstacle and bus template
			// below, which later steps look up with pool.Find.
			var pool = Node("PlatformPoolRegister", null, typeof(PlatformPoolRegister)).transform;
			foreach (var name in Platforms.Split('|'))
			{
				// The curved piece is a 40-unit arc around its default cone, the others straight.
				var node = Node(name, pool, name == "ground_curved" ? typeof(PlatformNodeArc) : typeof(PlatformNodeLine)).GetComponent<PlatformNode>();
				node.gameObject.layer = LayerMask.NameToLayer("Ground");
				// Two control points run from the origin straight ahead: 200 units for the cave,
				// 40.12 for the curved piece and 40 for the rest, all with upward normals.
				node.controls = new[] { Vector3.zero, Vector3.forward * (name == "cave" ? 200 : name == "ground_curved" ? 40.12f : 40) };
				node.normals = new[] { Vector3.up, Vector3.up };
				if (name != "tunnel_mini 1") continue;  // the tunnel's mouth: one gate a lane, one of them open
				var gates = node.gameObject.AddComponent<TunnelGatesControler>();
				gates.i_objClosedGates = Enumerable.Range(0, 3)
					.Select(i => Solid<TomInGameObject>("Gate" + i, node.transform, new Vector3(3, 5, 1)).gameObject).ToArray();
				// i - 1 runs -1, 0, 1, so the gates sit one lane width left, in the middle and one
				// lane width right.
				for (int i = 0; i < 3; i++) gates.i_objClosedGates[i].transform.localPosition = Vector3.right * (i - 1) * DynamicPlatform.letralLineWidth;
			}
			foreach (var name in Items.Split(' '))
			{
				// DailyItem alone gets the alphabet subclass; every item's sphere collider is a
				// trigger.
				var item = Node(name, pool, name == "DailyItem" ? typeof(TomInGameItemAlphabet) : typeof(TomInGameItem), typeof(SphereCollider));
				item.GetComponent<TomInGameObject>().m_type = Enum.Parse<TomInGameObject.TYPE>(name);
				item.GetComponent<SphereCollider>().isTrigger = true;
			}
			// Twenty-six children, "Alphabet_A" to "Alphabet_Z", go under DailyItem, which Find
			// reaches as a direct child of the pool.
			for (char c = 'A'; c <= 'Z'; c++) Node("Alphabet_" + c, pool.Find("DailyItem"));
			// Jump over a hurdle, roll under a slide bar or fence (its collider reaches the ground and above the runner's
			// ground ray), jump onto a bench, run up a slope onto the buses' roofs.
			foreach (var name in Obstacles.Split(' '))
			{
				// All obstacles are 3 wide. Names starting "Jump" are 1.5 high, names starting
				// "Long" are 2 high and 8 deep, and the slope is a thin 0.2 by 11.2 plank. The
				// slide bars and the fence are 6 high.
				var size = name.StartsWith("Jump") ? new Vector3(3, 1.5f, 1) : name.StartsWith("Long") ? new Vector3(3, 2, 8)
					: name == "Slope" ? new Vector3(3, 0.2f, 11.2f) : new Vector3(3, 6, 1);
				// Only Slope gets its collider on a child, which the next two lines tilt and
				// raise.
				var obstacle = Solid<TomInGameObject>(name, pool, size, name == "Slope");
				obstacle.m_type = Enum.Parse<TomInGameObject.TYPE>(name);
			}
			// Tilted up at its far end by 26.6 degrees and raised 2.4, the 11.2-long plank spans
			// about 2.4 ± 5.6 × sin 26.6° ≈ 2.4 ± 2.5 in height, from near the ground to about
			// 4.9.
			pool.Find("Slope/Body").localRotation = Quaternion.Euler(-26.6f, 0, 0);
			pool.Find("Slope/Body").localPosition = new Vector3(0, 2.4f, 0);
			// A fence drops into place when the runner is 1.5 s away (its trigger animation).
			pool.Find("Fence3").gameObject.AddComponent<Animator>().AddState("TriggerAt1_5_Fence3");
			pool.Find("Fence3").gameObject.AddComponent<TriggerAnimation>();
			foreach (var name in "Bus BusHead BusStatic BusStatic2 Bus.Old Raft".Split(' '))
			{
				// Six bus-like templates, all typed Bus. The raft is 1 high and the others
				// Bus.carHeight high; all are Bus.carLength deep, with the collider on a "Body"
				// child.
				var bus = Solid<Bus>(name, pool, new Vector3(3, name == "Raft" ? 1 : Bus.carHeight, Bus.carLength), true);
				bus.m_type = TomInGameObject.TYPE.Bus;
				bus.m_headAnimator = bus.gameObject.AddComponent<Animator>();
			}
			Node("Balloon", pool, typeof(TomInGameObject));
			var goldCoin = Node("GoldPocket_Coin", pool, typeof(GoldPocketCoin)).GetComponent<GoldPocketCoin>();
			// m_tran is set to the object's own transform.
			goldCoin.m_tran = goldCoin.transform;
			Node("JetpackForAttachment", pool);
			Node("GoldForAttachment", pool);

			// The manager wakes first, then the camera, then the runner and its friend.
			// Camera rig: the base follows the runner, the shaker shakes, the camera looks from behind and above; the bump
			// position (where a runner hit by a moving bus sticks) and the gold pocket's coin spray sit in front of it.
			var game = Node("InGame", null, typeof(TomInGameManager), typeof(Animator)).GetComponent<TomInGameManager>();
			// The camera base is a child of InGame; the shaker, the main camera and the bump
			// position nest below it in that order.
			var camera = Node("CameraBase", game.transform, typeof(TomInGameCamera)).GetComponent<TomInGameCamera>();
			camera.m_cameraBase = camera.transform;
			game.m_cameraShaker = Node("CameraShaker", camera.transform).transform;
			game.m_mainCamera = Node("MainCamera", game.m_cameraShaker, typeof(Camera)).GetComponent<Camera>();
			// The camera sits 4 units up and 7 behind the shaker.
			game.m_mainCamera.transform.localPosition = new Vector3(0, 4, -7);
			game.m_bumpPosition = Node("BumpPosition", game.m_mainCamera.transform).transform;
			// 1.5 units ahead of the camera.
			game.m_bumpPosition.localPosition = Vector3.forward * 1.5f;
			// The shift overshoots to 1.1 at 0.6 of the way and settles at 1 by the end.
			game.m_busShiftingCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.6f, 1.1f), new Keyframe(1, 1));
			// Besides the controller, the runner's object carries the input manager and an
			// EventTrigger.
			var runner = Node("Runner", game.transform, typeof(TomRunnerController), typeof(TomInGameInputManager), typeof(EventTrigger));
			game.m_runner = runner.GetComponent<TomRunnerController>();
			// A hop from 0 up to 1 at the half and back to 0, with slopes of 4 and -4 at the ends;
			// the shoes jump shares this same curve object.
			game.m_runner.m_pogoJumpCurve = new AnimationCurve(new Keyframe(0, 0, 4, 4), new Keyframe(0.5f, 1), new Keyframe(1, 0, -4, -4));
			game.m_runner.m_shoesJumpCurve = game.m_runner.m_pogoJumpCurve;
			game.m_friend = Node("Friend", game.transform, typeof(TomFriendController)).GetComponent<TomFriendController>();
			game.i_objToyHolder = Node("ToyHolder", game.m_friend.transform);
			camera.m_target = game.m_runner;
			var gold = Node("GoldPocketController", game.m_mainCamera.transform, typeof(GoldPocketController)).GetComponent<GoldPocketController>();
			// One unit below and four ahead of the main camera, which is its parent.
			gold.transform.localPosition = new Vector3(0, -1, 4);
			var curve = new GoldPocketController.Bezier();
			curve.points = Enumerable.Range(0, 4).Select(i => Node("Point" + i, gold.transform).transform).ToArray();
			gold.controlPoints = new System.Collections.Generic.List<GoldPocketController.Bezier> { curve };
			// x runs -1, 1, -1, 1 and y runs 0, 1.5, 3, 4.5, so the four Bezier points zigzag
			// upward.
			for (int i = 0; i < 4; i++) gold.controlPoints[0].points[i].localPosition = new Vector3(i % 2 * 2 - 1, i * 1.5f, 0);
			gold.m_effectParent = Node("CoinCounter", gold.transform).transform;
			gold.m_effectParent.localPosition = new Vector3(2, 5, 0);
			// DynamicPlatform and PlatformBuilder share one object.
			Node("DynamicPlatform", null, typeof(DynamicPlatform), typeof(PlatformBuilder));
			var hill = Node("FarAwayHill", null, typeof(MeshRenderer), typeof(FarAwayObject)).GetComponent<FarAwayObject>();
			// The hill sits 40 up and 300 ahead of the origin.
			hill.transform.localPosition = new Vector3(0, 40, 300);
			// The alpha rises from 0 to 1 over the first fifth, holds, and falls back to 0 over
			// the last fifth.
			hill.m_alphaCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.2f, 1), new Keyframe(0.8f, 1), new Keyframe(1, 0));
			var sound = Ui<SoundManager>("SoundManager");
			// Four character sound objects under the sound manager.
			sound.characters = Enumerable.Range(0, 4).Select(i => Ui<TomCharacterSound>("Character" + i, sound.transform)).ToArray();
			// One clip per EFFECT name, loaded in the order Enum.GetNames gives, which is by
			// underlying value.
			sound.i_aclipEffect = Enum.GetNames(typeof(SoundManager.EFFECT)).Select(name => Resources.Load<AudioClip>("Sound/" + name)).ToArray();
			var flags = Ui<FlagSprite>("FlagSprite");
			// With no country data, the null-conditional leaves the flag array null.
			flags.i_asprFlag = tangent.tomrun.data.CountryDataManager.Instance.CountryDataArray
				?.Select(c => Resources.Load<Sprite>("Sprite/Flag/" + c.Code)).ToArray();
			// Three sprites, "Sprite/SubAchievement/0" to "Sprite/SubAchievement/2".
			Ui<UISprite>("UISprite").i_asprSubAchievement = Enumerable.Range(0, 3).Select(i => Resources.Load<Sprite>("Sprite/SubAchievement/" + i)).ToArray();
			Ui<AdInterstitial>("AdInterstitial");
			Ui<AdRewardVideo>("AdRewardVideo");

			// Lobby, game and popup canvases.
			var ui = Ui<UIManager>("UIManager");
			var lobby = Ui<LobbyUIManager>("LobbyUIManager");
			lobby.i_cvsLobby = Ui("LobbyCanvas");
			var lobbyCanvas = lobby.i_cvsLobby.transform;
			lobby.i_objMain = Ui("Main", lobbyCanvas);
			// Eight components, each on its own child of Main named after its type.
			foreach (var type in new[] { typeof(LobbyMain), typeof(UITopInfo), typeof(Level), typeof(QuestGauge), typeof(tangent.tomrun.ui.lobby.main.Vehicle),
				typeof(WeeklyHunt), typeof(Menu), typeof(CurrentDailyMissionInfo) })
				Ui(type.Name, lobby.i_objMain.transform).AddComponent(type);
			Missions(lobby.i_objMain.transform);
			lobby.i_objSetting = Ui<Setting>("Setting", lobbyCanvas);
			var language = Ui<SelectLanguagePopup>("SelectLanguage", lobby.i_objSetting.transform);
			language.i_objLanguageItem = Prefab(Ui<LanguageItem>("LanguageItem").gameObject);
			lobby.i_objSetting.m_GDPR = Ui<GDPR>("GDPR", lobbyCanvas, false);
			// Ranking and Reward start hidden, while CharacterSetting and Store are active; Reward
			// is not kept on the lobby manager, so LobbyScreens finds it again.
			lobby.i_objRanking = Manager<tangent.tomrun.ui.lobby.ranking.Ranking>("Ranking", lobbyCanvas, false,
				typeof(TabWorldRanking), typeof(TabFriendRanking), typeof(TabCollect));
			lobby.i_objCharacterSetting = Manager<CharacterSetting>("CharacterSetting", lobbyCanvas, true,
				typeof(TabSelectCharacter), typeof(TabSelectWing), typeof(tangent.tomrun.ui.lobby.character_setting.TabAchievement), typeof(TabSelectVehicle));
			lobby.i_objStore = Manager<Store>("Store", lobbyCanvas, true, typeof(TabBooster), typeof(TabAsset), typeof(TabFreeCoin), typeof(TabUpgrade));
			Manager<tangent.tomrun.ui.lobby.reward.Reward>("Reward", lobbyCanvas, false,
				typeof(tangent.tomrun.ui.lobby.reward.TabQuest), typeof(tangent.tomrun.ui.lobby.reward.TabAchievement));
			lobby.m_moreGame = MoreGames(lobbyCanvas);
			// Called after the tab managers exist, since it looks up their tab windows.
			LobbyScreens(lobby);

			var gameUi = Ui<GameUIManager>("GameUIManager");
			gameUi.i_cvsGame = Ui("GameCanvas");
			var gameCanvas = gameUi.i_cvsGame.transform;
			// Panel makes Running's widgets inside its "i_objRunningUI" panel, and RunHud then
			// adds the gauge and booster parts.
			Panel(Ui<Running>("Running", gameCanvas), "i_objRunningUI");
			RunHud(gameCanvas);
			Ui<Continue>("Continue", gameCanvas);
			var pause = Ui<tangent.tomrun.ui.game.pause.Pause>("Pause", gameCanvas);
			Panel(pause, "i_objPauseUI");
			// Added after Panel, so it sits in the pause panel without being one of Panel's field
			// children.
			Ui<tangent.tomrun.ui.game.pause.MissionGauge>("MissionGauge", pause.i_objPauseUI.transform);
			var countdown = Ui<tangent.tomrun.ui.game.countdown.Countdown>("Countdown", gameCanvas);
			// Digit sprites 1, 2 and 3, in that order.
			countdown.i_asprDigit = Enumerable.Range(1, 3).Select(i => Resources.Load<Sprite>("Sprite/Countdown/" + i)).ToArray();
			Panel(Ui<tangent.tomrun.ui.game.result.Result>("Result", gameCanvas), "i_objResultUI");

			// The popup canvas starts inactive, so every popup beneath it waits until the canvas
			// is shown.
			ui.i_cvsPopup = Ui("PopupCanvas", null, false);
			var popups = ui.i_cvsPopup.transform;
			Ui<PopupManager>("PopupManager", popups);
			foreach (var type in new[] { typeof(OpenMysteryBox), typeof(AwardReward), typeof(WeeklyEventReward), typeof(Highscore), typeof(NotEnoughAsset),
				typeof(ConnectBilling), typeof(CurtainCall), typeof(RankingRewardAni), typeof(LoadingIndicator), typeof(StorePopup), typeof(ADRewardPopup),
				typeof(VehiclePopup), typeof(DoubleCoinPopup), typeof(MissionPopup), typeof(Country), typeof(RunningStore), typeof(AssetStore),
				typeof(WeeklyEvent), typeof(DailyChallengePopup) })
				Ui(type.Name, popups, false).AddComponent(type);
			// Found by object name, which the loop above set from the type name.
			var box = popups.Find("OpenMysteryBox").GetComponent<OpenMysteryBox>();
			// The animator layer and state names the box looks up.
			box.i_strAnimationLayerName = "Base Layer";
			box.i_strState_PrepareToStart = "Prepare";
			box.i_strState_ReadyToOpen = "Ready";
			box.i_strState_Open = "Open";
			box.i_strState_FinishOpen = "Opened";
			box.i_animMysteryBox = Node("MysteryBox", box.transform, typeof(Animator)).GetComponent<Animator>();
			box.i_animMysteryBox.AddState("Prepare", "Ready");
			box.i_animMysteryBox.AddState("Open", "Opened");
			// Runs after the popups and the store tabs exist, because it searches both.
			StoreLists(lobby.i_objStore.transform, popups);
			Panel(Ui<ConfirmPopup>("ConfirmPopup", popups), "i_objConfirmPopup");
			var notices = Ui<TopNotificationManager>("TopNotificationManager", popups).transform;
			foreach (var type in new[] { typeof(MessageBox), typeof(DailyMissionWord), typeof(CompleteDailyMission), typeof(CompleteSubMission),
				typeof(CompleteMissionSet), typeof(CompleteSubAchievement), typeof(CompleteWeeklyEvent), typeof(ReceiveReward), typeof(WeeklyRankingReward) })
			{
				// Each notice starts inactive and gets the same slide: between y 100 and -100,
				// with 0.3 s of movement and 1.5 s of waiting.
				var notice = (TopNotification)Ui(type.Name, notices, false).AddComponent(type);
				notice.i_fTop_Y = 100;
				notice.i_fBottom_Y = -100;
				notice.i_fMoveTime = 0.3f;
				notice.i_fWaitTime = 1.5f;
			}
			// The search includes inactive objects because every notice object was created
			// inactive.
			notices.GetComponentInChildren<DailyMissionWord>(true).i_objLetterText = Prefab(Ui<Text>("LetterText").gameObject);
		}

		// A bundle row: its item slots sit in its package object.
		static EventProductItem EventRow(Transform parent)
		{
			var row = Ui<EventProductItem>("EventProductItem", parent);
			row.i_objPackage = Ui("Package", row.transform);
			// Three package slots inside the package object.
			row.i_listPackageItem = Enumerable.Range(0, 3).Select(i => Ui<EventProductPackageItem>("Item" + i, row.i_objPackage.transform)).ToList();
			return row;
		}

		// The store screens' lists and the row templates they copy (prefab assets); an upgrade row's gauge is its segments.
		static void StoreLists(Transform store, Transform popups)
		{
			// In searches inactive objects too, since the popups are inactive.
			T In<T>(Transform parent) where T : Component => parent.GetComponentInChildren<T>(true);
			// List makes a list object named after its type under the screen.
			T List<T>(Component screen) where T : Component => Ui<T>(typeof(T).Name, screen.transform);
			var cash = Prefab(Ui<StoreProductItem>("StoreProductItem").gameObject);
			var single = Prefab(Ui<SingleUseProductItem>("SingleUseProductItem").gameObject);
			// With a null parent, the bundle row is a root object used only as a template.
			var bundle = Prefab(EventRow(null).gameObject);
			var upgrade = Ui<UpgradeProductItem>("UpgradeProductItem");
			upgrade.i_tfmGageHolder = Ui("Gage", upgrade.transform).transform;
			// Six inactive segments under the gauge holder.
			for (int i = 0; i < 6; i++) Ui("Gage" + i, upgrade.i_tfmGageHolder, false);
			Prefab(upgrade.gameObject);

			var asset = In<TabAsset>(store);
			asset.i_objEventProductList = List<EventProductList>(asset);
			asset.i_objEventProductList.i_objSource_EventProductItem = bundle;
			asset.i_objRegularProductList = List<RegularProductList>(asset);
			asset.i_objRegularProductList.i_objSource_ProductItem = cash;
			var booster = In<TabBooster>(store);
			// The use-item and dog-toy lists share the single-use template, and the upgrade list
			// uses the upgrade row.
			booster.i_objUseItemProductList = Ui<RegularProductList>("UseItemList", booster.transform);
			booster.i_objUseItemProductList.i_objSource_ProductItem = single;
			booster.i_objDogtoyProductList = Ui<RegularProductList>("DogtoyList", booster.transform);
			booster.i_objDogtoyProductList.i_objSource_ProductItem = single;
			booster.i_objUpgradeProductList = Ui<RegularProductList>("UpgradeList", booster.transform);
			booster.i_objUpgradeProductList.i_objSource_ProductItem = upgrade.gameObject;
			List<SkipSubMissionProductList>(booster).i_objSource_ProductItem = Prefab(Ui<SkipSubMissionProductItem>("SkipSubMissionProductItem").gameObject);
			var upgrades = In<TabUpgrade>(store);
			upgrades.i_objEventProductList = List<EventProductList>(upgrades);
			upgrades.i_objEventProductList.i_objSource_EventProductItem = bundle;
			upgrades.i_objRegularProductList = List<RegularProductList>(upgrades);
			upgrades.i_objRegularProductList.i_objSource_ProductItem = upgrade.gameObject;
			var freeCoin = In<TabFreeCoin>(store);
			freeCoin.i_objEarnCoinList = List<EarnCoinList>(freeCoin);
			freeCoin.i_objEarnCoinList.i_objItemSource = Prefab(Ui<EarnCoinItem>("EarnCoinItem").gameObject);

			var storePopup = In<StorePopup>(popups);
			storePopup.i_objEventProductList = List<EventProductList>(storePopup);
			storePopup.i_objEventProductList.i_objSource_EventProductItem = bundle;
			storePopup.i_objRegularProductList = List<RegularProductList>(storePopup);
			storePopup.i_objRegularProductList.i_objSource_ProductItem = cash;
			var assetStore = In<AssetStore>(popups);
			assetStore.i_objRegularProductList = List<RegularProductList>(assetStore);
			assetStore.i_objRegularProductList.i_objSource_ProductItem = cash;
			var runningStore = In<RunningStore>(popups);
			runningStore.i_objRunningProductList = List<RunningProductList>(runningStore);
			runningStore.i_objRunningProductList.i_objSource_ProductItem = single;
			var doubleCoin = In<DoubleCoinPopup>(popups);
			// The double coin popup gets a live row of its own rather than a template.
			doubleCoin.i_objEventProductItem = EventRow(doubleCoin.transform);
			var country = In<Country>(popups);
			var countries = List<CountryList>(country);
			country.i_objCountryList = countries;
			countries.i_objCountryItem = Prefab(Ui<CountryItem>("CountryItem").gameObject);
			countries.i_objCountryListPanel = List<VScrollPanelManager>(countries);
		}

		// A private serialized field, as the inspector sets it.
		static void Set(object o, string field, object value) =>
			o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);

		// A list row template whose toggle (in the list's group) tells the tab which row was picked, as the inspector wires it.
		static GameObject ToggleRow<T>(string name, Component list, Component tab, string handler) where T : Component
		{
			var row = Ui<T>(name);
			var toggle = row.gameObject.AddComponent<Toggle>();
			// The list's existing ToggleGroup is reused, else one is added, so rows built from
			// this template share one group per list.
			toggle.group = list.GetComponent<ToggleGroup>() ?? list.gameObject.AddComponent<ToggleGroup>();
			// The tab's method named by handler is registered with the row's object as its
			// argument.
			toggle.onValueChanged.AddPersistentListener(tab, handler, row.gameObject);
			// The toggle goes into the row's i_objToggle field, public or not.
			Set(row, "i_objToggle", toggle);
			return Prefab(row.gameObject);
		}

		// A picker slot template: the model goes under the first child of its rotation controller.
		static GameObject Slot(string name)
		{
			var slot = Ui<CenterSelectItem>(name);
			// The cast holds because Ui gives every object a RectTransform.
			slot.i_rtfmRotController = (RectTransform)Ui("RotController", slot.transform).transform;
			// The model slot is the rotation controller's first child.
			Ui("Model", slot.i_rtfmRotController);
			return Prefab(slot.gameObject);
		}

		// A button with its label.
		static (Button, Text) Labelled(Component parent, string name)
		{
			var button = Ui<Button>(name, parent.transform);
			// The label is a child named "Text".
			return (button, Ui<Text>("Text", button.transform));
		}

		// The lobby's main view (menu sizes, quest gauge), the character settings tabs (character, wing, achievements, vehicle)
		// with their row and slot templates, and the quest tab's daily reward strip.
		static void LobbyScreens(LobbyUIManager lobby)
		{
			// Returns the first tab window of type T; First throws when the manager has none.
			T Tab<T>(TabManager m) => m.i_listTabWindow.OfType<T>().First();
			var menu = lobby.i_objMain.GetComponentInChildren<Menu>();
			menu.i_fShrinkSize = 120;
			menu.i_fExpandSize = 480;
			menu.i_fTargetTime = 0.3f;
			var gauge = lobby.i_objMain.GetComponentInChildren<QuestGauge>();
			gauge.i_imgGaugeBar = Ui<Image>("GaugeBar", gauge.transform);

			var manager = lobby.i_objCharacterSetting;
			// The search includes inactive objects because Reward was created inactive.
			var reward = lobby.i_cvsLobby.GetComponentInChildren<tangent.tomrun.ui.lobby.reward.Reward>(true);
			var character = Tab<TabSelectCharacter>(manager);
			var characters = Ui<MainCharacterList>("MainCharacterList", character.transform);
			character.i_objMainCharacterList = characters;
			characters.i_objMainCharacterItem = ToggleRow<MainCharacterItem>("MainCharacterItem", characters, character, "OnChange_Character");
			character.i_objCostumeList = Ui<PanelManager_Select>("CostumeList", character.transform);
			character.i_objCostumeItem = Slot("CostumeItem");
			(character.i_btnSelect, character.i_txtSelect) = Labelled(character, "Select");
			(character.i_btnBuy, character.i_txtCostumePrice) = Labelled(character, "Buy");
			(character.i_btnBuyLock, character.i_txtDescriptionLock) = Labelled(character, "BuyLock");
			// The BuyLock button starts hidden.
			character.i_btnBuyLock.gameObject.SetActive(false);
			var skins = Ui<ToggleGroup>("Skins", character.transform);
			Set(character, "i_trfSkinHolder", skins.transform);
			// Five toggles in the skins group, each passing its own index, 0 to 4, to
			// OnChange_DisplayCostume.
			Set(character, "i_skinToggles", Enumerable.Range(0, 5).Select(i =>
			{
				var toggle = Ui<Toggle>("Skin" + i, skins.transform);
				toggle.group = skins;
				toggle.onValueChanged.AddPersistentListener(character, "OnChange_DisplayCostume", i);
				return toggle;
			}).ToArray());

			var wing = Tab<TabSelectWing>(manager);
			var wings = Ui<WingList>("WingList", wing.transform);
			wing.i_wingList = wings;
			wings.gameObject.AddComponent<GridLayoutGroup>();
			wings.i_objWingToggleItem = ToggleRow<WingToggleItem>("WingToggleItem", wings, wing, "OnChange_Wing");
			wing.i_wingManager = Ui<PanelManager_Select>("WingManager", wing.transform);
			wing.i_objWingItem = Slot("WingItem");
			(wing.i_btnSelect, wing.i_txtSelect) = Labelled(wing, "Select");
			(wing.i_btnBuy, wing.i_txtWingPrice) = Labelled(wing, "Buy");

			var vehicle = Tab<TabSelectVehicle>(manager);
			var vehicles = Ui<HScrollPanelManager_CenterSelect>("VehicleList", vehicle.transform);
			vehicle.i_objVehicleList = vehicles;
			vehicles.i_rtfmClip = (RectTransform)vehicles.transform;
			// A 600 by 300 clip with 200 by 300 cells shows three vehicle slots across.
			vehicles.i_rtfmClip.sizeDelta = new Vector2(600, 300);
			vehicles.i_objGrid = Ui<GridLayoutGroup>("Content", vehicles.transform);
			vehicles.i_objGrid.cellSize = new Vector2(200, 300);
			vehicles.i_rtfmItemHolder = (RectTransform)vehicles.i_objGrid.transform;
			vehicles.i_objScrollRect = vehicles.gameObject.AddComponent<ScrollRect>();
			// The scroll rect moves the grid, which is also the item holder.
			vehicles.i_objScrollRect.content = vehicles.i_rtfmItemHolder;
			vehicle.i_objVehicleItem = Slot("VehicleItem");
			(vehicle.i_btnSelect, vehicle.i_txtVehiclePrice) = Labelled(vehicle, "Select");

			var achievements = Ui<AchievementList>("AchievementList", Tab<tangent.tomrun.ui.lobby.character_setting.TabAchievement>(manager).transform);
			achievements.i_tfmItemHolder = Ui("Items", achievements.transform).transform;
			var row = Ui<AchievementItem>("AchievementItem");
			row.i_objStarList = Ui("Stars", row.transform);
			// Three star images under the Stars object.
			row.i_imgStarOnIcon = Enumerable.Range(0, 3).Select(i => Ui<Image>("Star" + i, row.i_objStarList.transform)).ToArray();
			row.i_btnCollect = Ui<Button>("Collect", row.transform);
			// Collect calls the row's own OnClick_Reward.
			row.i_btnCollect.onClick.AddPersistentListener(row, "OnClick_Reward");
			achievements.i_objItem = Prefab(row.gameObject);

			var days = Ui<DailyRewardList>("DailyRewardList", Tab<tangent.tomrun.ui.lobby.reward.TabQuest>(reward).transform);
			// Five rows, named Day1 to Day5.
			for (int i = 0; i < 5; i++) Ui<DailyRewardItem>("Day" + (i + 1), days.transform);
		}
	}
}

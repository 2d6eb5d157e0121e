// The lobby: the HUD, the exit prompt, the character, vehicle and wing pickers, achievements and the daily rewards.
using System.Linq;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.ui.common;
using tangent.tomrun.ui.lobby.character_setting;
using tangent.tomrun.ui.lobby.main;
using tangent.tomrun.ui.lobby.mission;
using tangent.tomrun.ui.popup;

namespace TomRun.Tests
{
	/// <summary>
	/// Lobby facts boot first and then drive screens by host commands, by direct calls on the
	/// game's singletons, or by pointer events.
	/// </summary>
	public class LobbyTests : GameTest
	{
		static long Coins => Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN);
		/// <summary>
		/// activeInHierarchy is false also when a parent is inactive, so this checks that the
		/// object is actually visible.
		/// </summary>
		static bool Shown<T>() where T : Component => Live<T>().gameObject.activeInHierarchy;
		/// <summary>
		/// Single throws unless the slot holds exactly one Animator, so it checks that one model is
		/// shown and returns its name.
		/// </summary>
		static string ModelIn(Component slot) => slot.GetComponentsInChildren<Animator>().Single().name;

		/// <summary>
		/// The click goes through the EventSystem to the object's pointer-click handlers, like a
		/// tap, instead of calling a method directly.
		/// </summary>
		static void Click(Component c) => ExecuteEvents.Execute(c.gameObject, new PointerEventData(EventSystem.current), ExecuteEvents.pointerClickHandler);

		// Boots with these counts added, then opens the character settings on a tab.
		void OpenCharacterSetting(int tab, long coins = 0, long peanuts = 0)
		{
			BootToLobby();
			// The counts are added after the boot, so the first-run wipe that BootTests checks
			// cannot remove them. Tabs used here: 0 characters, 1 wings, 2 achievements, 3
			// vehicles.
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, coins);
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, peanuts);
			Run("call CharacterSetting.Open " + tab);
		}

		[Fact]
		public void Lobby_HUD_shows_the_players_data_and_follows_the_inventory()
		{
			BootToLobby();
			var inventory = Inventory.Instance;
			inventory.AddItem(ITEM_PREDEFINED_ID.COIN, 500);
			// 500 added less 200 consumed leaves the 300 asserted below.
			inventory.ConsumeItem(ITEM_PREDEFINED_ID.COIN, 200);
			inventory.AddItem(ITEM_PREDEFINED_ID.PEANUT, 7);
			inventory.AddItem(ITEM_PREDEFINED_ID.T_USE_RIDE, 2);
			inventory.AddItem(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, 2);
			// One weekly event item gives the "1/10" count.
			WeeklyEventManager.Instance.ObtainItem();
			var top = Live<UITopInfo>();
			Assert.Equal(("300", "7", "2"), (top.i_txtCoin.text, top.i_txtDia.text, top.i_txtWing.text));
			Assert.Equal(("<color=white>Lv.</color>3", "x2", "1/10"), (Live<Level>().i_txtLevel.text, Live<Vehicle>().i_txtVehicleAmount.text, Live<WeeklyHunt>().i_txtCount.text));

			// Buying the first sub-mission, then opening and closing the character screen, leaves
			// the quest gauge at one third, checked to 3 decimal places.
			Run("call SubMissionItem[0].OnClick_Purchase");
			Run("call CharacterSetting.Open 0");
			Run("key Escape");
			Assert.Equal(1f / 3f, Live<QuestGauge>().i_imgGaugeBar.fillAmount, 3);
			Run("call Menu.OnClick");
			// The menu expands over several frames; after 15 it is expected at its full height of
			// 480.
			Run("frames 15");
			Assert.Equal(480f, Live<Menu>().i_rtfmExpand.sizeDelta.y);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Back_key_in_the_lobby_asks_before_quitting()
		{
			BootToLobby();
			Run("key Escape");
			Assert.Contains("Do you want to quit the game?", Screen);
			// Cancel must leave the lobby open with no quit request.
			Run("call ConfirmPopup.OnClick_Cancel");
			Assert.True(InLobby && Shown<LobbyMain>() && !Engine.QuitRequested);
			Run("key Escape");
			Assert.Contains("the game quit", Run("call ConfirmPopup.OnClick_OK"));
		}

		[Fact]
		public void Costume_is_previewed_bought_shown_in_the_curtain_call_and_equipped()
		{
			// 3000 coins is exactly the price of costume 1, so the purchase leaves 0.
			OpenCharacterSetting(0, coins: 3000);
			Run("call TabSelectCharacter.OnChange_DisplayCostume 1");
			var tab = Live<TabSelectCharacter>();
			Assert.Equal(("Sailor", "3000"), (tab.i_txtCostumeName.text, tab.i_txtCostumePrice.text));
			Run("call TabSelectCharacter.OnClick_Select");
			Assert.Equal(0, Coins);
			// Character and costume ids are saved as strings.
			Assert.Equal(("0", "1"), (PlayerPrefs.GetString("CharacterID"), PlayerPrefs.GetString("CostumeID")));
			// The model name is the character id and costume id followed by Unity's "(Clone)"
			// suffix.
			Assert.Equal("ch0_1(Clone)", ModelIn(Live<CurtainCall>().i_objCostume.transform));
			Assert.Equal("Sailor", Live<CurtainCall>().i_txtName.text);
			// 30 frames let the curtain call play before Escape closes it.
			Run("frames 30");
			Run("key Escape");
			Assert.False(Shown<CurtainCall>());
			Assert.True(tab.i_objCostumeList.gameObject.activeSelf);
			// Closing the curtain call must put the costume model back in its slot, child 1 of the
			// list.
			Assert.Equal("ch0_1(Clone)", ModelIn(tab.i_objCostumeList.i_rtfmItemHolder.GetChild(1)));

			Run("call TabSelectCharacter.OnChange_DisplayCostume 2");
			Run("call TabSelectCharacter.OnClick_Select");
			// With 0 coins left, costume 2 cannot be paid for.
			Assert.Contains("NotEnoughAsset/i_txtTitle: Not enough coins", Screen);
			Run("call NotEnoughAsset.OnClick_Close");
			Run("call TabSelectCharacter.OnChange_DisplayCostume 0");
			// Costume 0 is owned but not equipped, so the button reads "Select" until it is
			// chosen.
			Assert.Equal("Select", tab.i_txtSelect.text);
			Run("call TabSelectCharacter.OnClick_Select");
			Assert.Equal(("0", "Selected"), (PlayerPrefs.GetString("CostumeID"), tab.i_txtSelect.text));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Costume_buys_pay_in_their_own_currency_and_need_the_base_costume()
		{
			// Costume 4 costs more than 40 peanuts, while costume 3 costs 30: 40 - 30 leaves 10
			// peanuts and all 20000 coins.
			OpenCharacterSetting(0, coins: 20000, peanuts: 40);
			Run("call TabSelectCharacter.OnChange_DisplayCostume 4");
			Run("call TabSelectCharacter.OnClick_Select");
			Assert.Contains("Not enough peanuts", Screen);
			Run("call NotEnoughAsset.OnClick_Close");
			Run("call TabSelectCharacter.OnChange_DisplayCostume 3");
			Run("call TabSelectCharacter.OnClick_Select");
			Assert.Equal((20000, 10), (Coins, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT)));

			Run("call MainCharacterItem[1].Select true");
			Run("call TabSelectCharacter.OnChange_DisplayCostume 1");
			// Costume 1 of character 1 shows the lock button, and buying it is refused with no
			// coins taken while the base costume is not owned.
			Assert.True(Live<TabSelectCharacter>().i_btnBuyLock.gameObject.activeSelf);
			Run("call TabSelectCharacter.OnClick_Select");
			Assert.Contains("Unlock base costume first", Screen);
			Assert.False(CharacterInventory.Instance.HasCostume(1, 1));
			Assert.Equal(20000, Coins);
		}

		[Fact]
		public void Equipped_costume_and_wing_come_back_after_a_relaunch()
		{
			// The 15000 coins pay for character 1 and wing 1; the relaunch must restore character
			// 1, costume 0 and wing 1.
			OpenCharacterSetting(0, coins: 15000);
			Run("call MainCharacterItem[1].Select true");
			Run("call TabSelectCharacter.OnClick_Select");
			Run("call CharacterSetting.OpenTab 1");
			Run("call WingToggleItem[1].Select true");
			Run("call TabSelectWing.OnClick_Select");
			Engine.ApplicationQuit();

			Relaunch();
			BootToLobby();
			// The wing picked in the wing tab is stored as CurrentVehicleID.
			Assert.Equal((1, 0, 1), (MyInfo.Instance.CurrentCharacterID, MyInfo.Instance.CurrentCostumeID, MyInfo.Instance.CurrentVehicleID));
			Assert.Contains(Live<TomRunnerController>().GetComponentsInChildren<Animator>(), a => a.name == "ch1_0(Clone)");
			Run("call CharacterSetting.Open 0");
			Assert.Equal(("Bella", "Selected"), (Live<TabSelectCharacter>().i_txtCharacterName.text, Live<TabSelectCharacter>().i_txtSelect.text));
		}

		[Fact]
		public void Vehicle_is_bought_equipped_and_its_option_switched_off_and_on()
		{
			// Vehicle 1 costs 5000, so 10000 coins leave 5000 after buying it and 0 after its
			// option.
			OpenCharacterSetting(3, coins: 10000);
			Run("call HScrollPanelManager_CenterSelect.SelectItemForce 1");
			var tab = Live<TabSelectVehicle>();
			Assert.Equal(("Rocket Wings", "Buy 5000"), (tab.i_txtVehicleName.text, tab.i_txtVehiclePrice.text));
			Run("call HScrollPanelManager_CenterSelect.OnScrollEnd");
			Run("frames 5");
			// After the scroll ends and 5 frames pass, the list is expected to be left with a
			// deceleration rate of 0.135.
			Assert.Equal(0.135f, tab.i_objVehicleList.i_objScrollRect.decelerationRate);
			Run("call HScrollPanelManager_CenterSelect.SelectItemForce 3");
			// Vehicle 3 cannot be bought; its label asks for a login instead.
			Assert.Equal("Log in", tab.i_txtVehiclePrice.text);
			Run("call HScrollPanelManager_CenterSelect.SelectItemForce 1");
			Run("call TabSelectVehicle.OnClick_Select");
			Assert.Equal((5000, 1), (Coins, MyInfo.Instance.CurrentVehicleID));
			Assert.Equal("Rocket Wings", Live<CurtainCall>().i_txtName.text);
			Run("frames 30");
			Run("key Escape");

			// Buying option 1 takes the remaining 5000 coins and plays no curtain call; each
			// further Select switches the option, so the label goes from TurnOff to TurnOn.
			Run("call VehicleOptionList.OnBtnOptionClick 1");
			Run("call TabSelectVehicle.OnClick_Select");
			Assert.Equal((0, "TurnOff"), (Coins, tab.i_txtVehiclePrice.text));
			Assert.False(Shown<CurtainCall>());
			Run("call TabSelectVehicle.OnClick_Select");
			Assert.Equal("TurnOn", tab.i_txtVehiclePrice.text);
			Engine.ApplicationQuit();

			Relaunch();
			BootToLobby();
			var state = VehicleInventory.Instance.GetVehicleState(1);
			// After the relaunch option 1 is still owned and switched off, while option 0 stays
			// active.
			Assert.True(state.HasOption(1) && !state.IsOptionActivated(1) && state.IsOptionActivated(0));
			Assert.Equal(1, MyInfo.Instance.CurrentVehicleID);
		}

		[Fact]
		public void Wing_is_previewed_bought_and_put_back_in_its_slot_after_the_curtain_call()
		{
			// 5000 coins is exactly the price of wing 1; wing 0 is equipped at the start.
			OpenCharacterSetting(1, coins: 5000);
			var tab = Live<TabSelectWing>();
			Assert.Equal(("Angel Wings", "Selected"), (tab.i_txtWingName.text, tab.i_txtSelect.text));
			Run("call WingToggleItem[1].Select true");
			Assert.Equal(("Rocket Wings", "5000"), (tab.i_txtWingName.text, tab.i_txtWingPrice.text));
			Run("call TabSelectWing.OnClick_Select");
			Assert.Equal((0, 1), (Coins, MyInfo.Instance.CurrentVehicleID));
			Assert.Equal("wing1_ui(Clone)", ModelIn(Live<CurtainCall>().i_objWing.transform));
			Run("frames 30");
			Run("key Escape");
			// Closing the curtain call returns the wing model to slot 1 of the wing list.
			Assert.Equal("wing1_ui(Clone)", ModelIn(tab.i_wingManager.i_rtfmItemHolder.GetChild(1)));
			Assert.Equal("Selected", tab.i_txtSelect.text);
			Run("call WingToggleItem[3].Select true");
			Run("call TabSelectWing.OnChange_DisplayOption 0");
			// Option 0 of wing 3 is expected to ask for a login instead of showing a price.
			Assert.Equal("Log in", tab.i_txtWingPrice.text);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Finished_achievement_pays_its_reward_once_and_shows_the_award()
		{
			BootToLobby();
			// Obtaining costume 1 is expected to complete the "Fashion Leader" achievement, so its
			// row shows 100% and a reward of 2.
			UserTaskManager.Instance.OnObtainCostume(1);
			Run("call CharacterSetting.Open 2");
			var row = Live<AchievementItem>();
			Assert.Equal(("Fashion Leader", "100%", "x2"), (row.i_txtName.text, row.i_txtProgress.text, row.i_txtKeyCount.text));
			Click(row.i_btnCollect);
			// A second click must pay nothing: the x2 reward leaves exactly 2 peanuts.
			Click(row.i_btnCollect);
			Assert.Equal(2, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT));
			Assert.Contains("AwardReward/i_txtAwardName: Fashion Leader", Screen);
			// The row moves on to the next goal: one costume of 3 shows as 33%.
			Assert.Equal(("Get 3 costumes", "33%"), (row.i_txtDescription.text, row.i_txtProgress.text));
			Engine.ApplicationQuit();

			Relaunch();
			BootToLobby();
			Run("call CharacterSetting.Open 2");
			// After the relaunch the row at index 5 is expected to have its collect button off and
			// its first star lit, from saved progress.
			Assert.False(Live<AchievementItem>(5).i_btnCollect.interactable);
			Assert.True(Live<AchievementItem>(5).i_imgStarOnIcon[0].enabled);
		}

		[Fact]
		public void Daily_rewards_and_the_mission_word_show_the_saved_day_and_letters()
		{
			BootToLobby();
			// The word is read in a first session, so it can be compared once the saved letter
			// count is shown.
			string word = DailyMissionDataManager.Instance.CurrentMissionWord;
			Assert.StartsWith("Time left : ", Live<CurrentDailyMissionInfo>().i_txtDescription.text);
			Engine.ApplicationQuit();
			Relaunch();
			// The prefs are written after Relaunch but before the boot, so the next boot reads
			// them as if saved earlier.
			PlayerPrefs.SetString("ObtainLetterCount", "2");
			PlayerPrefs.SetString("DailyMissionDayCount", "3");
			PlayerPrefs.SetString("CurrentDailyMissionSuccess", "1");
			PlayerPrefs.Save();

			BootToLobby();
			var info = Live<CurrentDailyMissionInfo>();
			// ObtainLetterCount 2 colours the first two letters of the word #FFD800.
			Assert.Equal($"<color=#FFD800>{word.Substring(0, 2)}</color>{word.Substring(2)}", info.i_txtMissionWord.text);
			// With CurrentDailyMissionSuccess set to 1, the text counts down to the next mission
			// instead of the time left.
			Assert.StartsWith("Next mission in : ", info.i_txtDescription.text);
			Assert.Equal("x1500", info.i_txtRewardCount.text);
			Run("call Reward.Open 0");
			var days = Live<DailyRewardList>().GetComponentsInChildren<DailyRewardItem>();
			Assert.Equal(("Day 1", "x500", "Day 5", "x10"), (days[0].i_txtDay.text, days[0].i_txtCoinCount.text, days[4].i_txtDay.text, days[4].i_txtCoinCount.text));
			// DailyMissionDayCount 3 ticks days 1 to 3; only day 3, at index 2, shows white text.
			Assert.Equal(new[] { true, true, true, false, false }, days.Select(d => d.i_objCheckMark.activeSelf));
			Assert.Equal(new[] { false, false, true, false, false }, days.Select(d => d.i_txtDay.color == Color.white));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Confirm_opened_from_a_confirms_answer_is_shown_and_closed_by_the_back_key()
		{
			BootToLobby();
			// The first confirm's answer opens a second one, which must stay up after the first
			// closes.
			ConfirmPopup.Instance.Open("", "First?", result => ConfirmPopup.Instance.Open("", "Second?", null, ConfirmPopup.BUTTON_TYPE.OK));
			Run("call ConfirmPopup.OnClick_OK");
			Assert.Contains("i_txtContents: Second?", Screen);
			Run("key Escape");
			Assert.DoesNotContain("i_txtContents", Screen);
			// With both confirms gone, Escape reaches the lobby's quit prompt, so no popup was
			// left behind.
			Run("key Escape");
			Assert.Contains("Do you want to quit the game?", Screen);
		}

		[Fact]
		public void Character_and_wing_lists_built_again_select_their_new_rows()
		{
			OpenCharacterSetting(0);
			// The list is rebuilt and given a frame before the forced selection, which must pick
			// the new row.
			Run("call MainCharacterList.Init");
			Run("frames 1");
			Run("call MainCharacterList.SelectCharacterForce 1");
			Assert.Equal("Bella", Live<TabSelectCharacter>().i_txtCharacterName.text);
			Run("call CharacterSetting.OpenTab 1");
			Run("call WingList.Init");
			Run("frames 1");
			Run("call WingList.SelectWingForce 2");
			Assert.Equal("Butterfly Wings", Live<TabSelectWing>().i_txtWingName.text);
		}

		[Fact]
		public void Costume_bought_before_the_character_tab_first_opens_shows_as_owned()
		{
			BootToLobby();
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 3000);
			// The costume is bought directly, before the character tab was ever built, so the tab
			// must show it as owned ("Select") and not with a price.
			Assert.Equal(BUY_RESULT_TYPE.SUCCESS, ProductDataManager.Instance.BuyCostume(0, 1));
			Run("call CharacterSetting.Open 0");
			Run("call TabSelectCharacter.OnChange_DisplayCostume 1");
			Assert.Equal("Select", Live<TabSelectCharacter>().i_txtSelect.text);
		}
	}
}

// The rules everything rests on: CSV rows into a loader's data, the PlayerPrefs containers, and inventory add/consume
// with its events (a user task's progress: ResultTests).
using System.Collections.Generic;
using System.Globalization;
using StandIn;
using tangent.tomrun.data;
using tangent.tomrun.item;
using UnityEngine;
using Xunit;

namespace TomRun.Tests
{
	/// <summary>
	/// Each test starts from the state the GameTest constructor sets up: statics reset and a new,
	/// empty temporary data directory.
	/// </summary>
	public class DataRulesTests : GameTest
	{
		[Fact]
		public void CsvRowsReachTheLoadersData()
		{
			// The header has a blank third column and an "end" fourth, row A quotes "1,5", and the
			// last line has no comma; only A and B are checked.
			new EtcConfigDataLoader().SetData("Key,Value,,end\nA,\"1,5\",x,z\nB,7,,\nno comma line\n");
			Assert.Equal("\"1,5\"", EtcConfigManager.Instance.GetString("A"));  // a quoted comma does not split; quotes stay
			Assert.Equal(7, EtcConfigManager.Instance.GetInteger("B"));          // trailing blank and "end" columns are dropped

			var rows = new CSV2Class<MysteryBoxItemData>();
			// Weight_AD is the row's last cell and is empty.
			rows.Load("ItemID,CountMin,CountMax,Weight_COMMON,Weight_AD\nCOIN,10,20,3,\n");
			Assert.Equal("COIN", rows.All[0].ItemID);                             // row classes with fields are filled too
			Assert.Equal(3, rows.All[0].Weight_COMMON);
			Assert.Equal(0, rows.All[0].Weight_AD);                               // an empty cell gives 0
			// With CSV2Class, a row with fewer cells than the header throws. CSV2Object below
			// instead leaves the missing fields at their defaults.
			Assert.ThrowsAny<System.Exception>(() => rows.Load("ItemID,CountMin,CountMax\nCOIN,1\n"));
			// The 9 sits under the blank header column and is skipped, so CountMin gets 4 and
			// CountMax gets 6.
			rows.Load("ItemID,,CountMin,CountMax\nCOIN,9,4,6\n");
			Assert.Equal((4, 6), (rows.All[0].CountMin, rows.All[0].CountMax));  // a blank column keeps the columns after it in place

			var config = CSV2Object.CreateObject<TomInGameConfig>("initSpeed,finalSpeed,continueTime\n15,30\n");
			Assert.Equal((15f, 30f, 0f), (config.initSpeed, config.finalSpeed, config.continueTime));  // a short row leaves the rest at defaults
		}

		[Fact]
		public void ContainersWriteThroughUnlessInhibitedAndPreferCloudData()
		{
			BootToLobby();
			var value = PlayerPrefsInteger.Create("TestValue", 5);
			Assert.Equal("5", PlayerPrefs.GetString("TestValue"));
			// While inhibited, SetValue(7) changes the container but leaves PlayerPrefs at "5"
			// until Allow_UpdatePlayerPrefs(true) writes it through.
			PlayerPrefsManager.Instance.Inhibit_UpdatePlayerPrefs();
			value.SetValue(7);
			Assert.Equal("5", PlayerPrefs.GetString("TestValue"));
			PlayerPrefsManager.Instance.Allow_UpdatePlayerPrefs(true);
			Assert.Equal("7", PlayerPrefs.GetString("TestValue"));
			Assert.Equal(7, SharedData.Instance.localDatas["TestValue"]);        // mirrored for the cloud save

			// With isCloudLoad set, Create reads 9 from localDatas rather than the stored 7 or the
			// default 5.
			SharedData.Instance.isCloudLoad = true;
			SharedData.Instance.localDatas["TestValue"] = 9;
			Assert.Equal(9, PlayerPrefsInteger.Create("TestValue", 5).Value);
		}

		[Fact]
		public void InventoryRaisesEventsForWhatIsAddedAndUsed()
		{
			BootToLobby();
			var events = new List<string>();
			Inventory.Instance.EventManager.AddListener(InventoryEventType.ADD, ITEM_PREDEFINED_ID.PEANUT, (item, n) => events.Add("add " + n));
			Inventory.Instance.EventManager.AddListener(InventoryEventType.CONSUME, ITEM_PREDEFINED_ID.PEANUT, (item, n) => events.Add("use " + n));

			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 5);
			// Asking for 6 of the 5 held fails and raises no CONSUME event, as the event list
			// shows.
			Assert.False(Inventory.Instance.ConsumeItem(ITEM_PREDEFINED_ID.PEANUT, 6));
			Assert.True(Inventory.Instance.ConsumeItem(ITEM_PREDEFINED_ID.PEANUT, 2));
			Assert.Equal(new[] { "add 5", "use 2" }, events);
			Assert.Equal(3, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.PEANUT));
		}

		[Fact]
		public void DotDecimalsOfTheTablesReadTheSameOnACommaDecimalDevice()
		{
			Start();
			// The culture is switched after Start but before any frame runs, so the tables load
			// under a culture whose decimal separator is a comma.
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			Assert.True(RunUntil(() => InLobby));
			Assert.Equal(1.1f, CharacterDataManager.Instance.CharacterDataArray[1].VoicePitch);
			Assert.Equal(2.5f, EtcConfigManager.Instance.GetFloat("MegaHeadStartDuration_Delta"));
		}

		[Fact]
		public void NetworkCountryNotInTheTableGivesNoCountryID()
		{
			BootToLobby();
			// "zz" has no row in the country table, so the lookup gives 0.
			HostSettings.CountryCode = "zz";
			Assert.Equal(0, CountryDataManager.Instance.GetSystemCountryID());
		}

		[Fact]
		public void LostCostumeStaysLostAfterARelaunch()
		{
			BootToLobby();
			Run("call CharacterSetting.Open 0");
			CharacterInventory.Instance.AddCostume(0, 1);
			CharacterInventory.Instance.LoseCostume(0, 1);
			// Relaunch resets every static but keeps the data directory, so the loss holds only if
			// it was saved.
			Relaunch();
			BootToLobby();
			Assert.False(CharacterInventory.Instance.HasCostume(0, 1));
		}
	}
}

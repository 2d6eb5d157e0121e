// The store (currency, boosts, free coins, mission skips), the settings, the lobby reward video and the popups that
// inspector buttons open, played through the host's scenes from a fresh boot; then the buying rules they rest on.
using System.Collections.Generic;
using System.Linq;
using Example;
using StandIn;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.sound;
using tangent.tomrun.ui.lobby.store;
using tangent.tomrun.ui.popup;

namespace TomRun.Tests
{
	public class StoreTests : GameTest
	{
		/// <summary>
		/// Reads the live inventory count for a predefined item, so each assertion sees the total
		/// after every credit or spend the scene has made.
		/// </summary>
		static long Count(ITEM_PREDEFINED_ID id) => Inventory.Instance.GetItemCount(id);

		/// <summary>
		/// A Unity component converts to false when it is missing or destroyed, so a popup counts
		/// as shown only while an instance exists and is active in the hierarchy, not merely
		/// enabled on its own object.
		/// </summary>
		static bool Shown<T>() where T : Component => Live<T>() && Live<T>().gameObject.activeInHierarchy;

		[Theory]
		[InlineData(false)]
		[InlineData(true)]
		public void Currency_tab_lists_the_packs_and_bundles_and_a_cash_buy_goes_to_billing_unpaid(bool internet)
		{
			// Connectivity is set before booting so the store and billing see the same network
			// state from startup.
			HostSettings.Internet = internet;
			BootToLobby();
			Run("call Store.Open 1");
			Assert.Contains("TabAsset/i_tfmItemHolder/StoreProductItem(Clone)/i_txtValue: 5,500 Coin", Screen);
			Assert.Contains("EventProductItem(Clone)/i_txtName: Starter Pack", Screen);
			// The currency tab's item holder must contain eight product rows: the packs and
			// bundles together.
			Assert.Equal(8, Live<TabAsset>().i_tfmItemHolder.GetComponentsInChildren<StoreProductItem>().Length);
			Run("call StoreProductItem[0].OnClick_Purchase");
			Run("call EventProductItem[0].OnClick_Purchase");
			// Neither cash purchase is answered paid here, so neither coins nor the double-coin
			// item may be credited.
			Assert.Equal((0, 0), (Count(ITEM_PREDEFINED_ID.COIN), Count(ITEM_PREDEFINED_ID.COIN_2X_OBTAIN)));
			// An unpaid cash buy must leave no billing or loading popup up and no saved purchase
			// state to resume later.
			Assert.False(Shown<ConnectBilling>() || Shown<LoadingIndicator>() || PlayerPrefs.HasKey("InApp_Purchase_State"));
			Assert.Contains("Starter Pack", Screen);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Boosts_tab_buys_a_booster_and_an_upgrade_with_coins_and_upsells_when_short()
		{
			BootToLobby();
			// Worked example: starting from 1600 coins, the booster and the first upgrade level
			// together cost 1500, leaving the 100 checked below.
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 1600);
			Run("call Store.Open 0");
			Run("call SingleUseProductItem[0].OnClick_Purchase");
			Run("call UpgradeProductItem[0].OnClick_Purchase");
			Assert.Equal((1, 1, 100), (Count(ITEM_PREDEFINED_ID.T_USE_RIDE), Inventory.Instance.GetItem(32).Count, Count(ITEM_PREDEFINED_ID.COIN)));
			var upgrade = Live<UpgradeProductItem>();
			// The upgrade gauge lights one segment per owned level, so one active child means
			// level 1.
			Assert.Equal(1, upgrade.i_tfmGageHolder.Cast<Transform>().Count(t => t.gameObject.activeSelf));
			Assert.Contains("SingleUseProductItem(Clone)/i_txtState: Owned: 1", Screen);
			// The next level costs 2000, which the remaining 100 coins cannot cover.
			Assert.Equal("2000", upgrade.i_txtPrice.text);

			Run("call UpgradeProductItem[0].OnClick_Purchase");
			// The shortfall is the price minus the balance: 2000 − 100 = 1900 coins.
			Assert.Contains("NotEnoughAsset/i_txtDescription: You need 1900 more coins. Buy 5500 coins for $3.99?", Screen);
			// Accepting the upsell leads to a cash buy that is not answered paid, so the coin
			// balance stays at 100 below.
			Run("call NotEnoughAsset.OnClick_Buy");
			// Peanut-priced items upsell peanut packs instead of coins.
			Run("call SingleUseProductItem[6].OnClick_Purchase");
			Assert.Contains("NotEnoughAsset/i_txtDescription: You need 5 more peanuts. Buy 10 peanuts for $0.99?", Screen);
			Assert.Equal(100, Count(ITEM_PREDEFINED_ID.COIN));
		}

		[Fact]
		public void Free_coin_offer_pays_once_and_its_row_goes_away()
		{
			BootToLobby();
			Run("call Store.Open 2");
			Run("call EarnCoinItem[0].OnClick");
			// One frame is run before checking the 500-coin reward and the single opened link.
			Engine.Frame();
			Assert.Equal(500, Count(ITEM_PREDEFINED_ID.COIN));
			Assert.Equal("https://www.example.com/puppy", Engine.OpenedUrls.Single());
			Assert.DoesNotContain("Follow us", Screen);
			// Quitting lets the game save what it keeps across launches before the relaunch reads
			// it back.
			Engine.ApplicationQuit();

			Relaunch();
			BootToLobby();
			Run("call Store.Open 2");
			// After a relaunch the claimed offer row is still hidden and no second reward is paid,
			// while other offers remain listed.
			Assert.DoesNotContain("Follow us", Screen);
			Assert.Contains("Rate the game", Screen);
			Assert.Equal(500, Count(ITEM_PREDEFINED_ID.COIN));
		}

		[Fact]
		public void Settings_sound_toggles_are_stored_and_followed_and_links_are_opened()
		{
			BootToLobby();
			var sources = SoundManager.Instance.gameObject.GetComponents<AudioSource>();
			// The first audio source plays background music from the lobby on; the second plays
			// effects.
			Assert.True(sources[0].isPlaying);
			Run("call Setting.Open");
			Run("call Setting.OnClick_BGMSound");
			Run("call Setting.OnClick_EffectSound");
			SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Button);
			// With both toggles flipped, neither the music nor a freshly requested button effect
			// may be playing.
			Assert.False(sources[0].isPlaying || sources[1].isPlaying);
			// The check marks are active when the sound is switched off.
			Assert.True(Live<Setting>().i_objBGMCheck.activeSelf && Live<Setting>().i_objEffectCheck.activeSelf);
			Run("call Setting.OnClick_Suppot");
			Run("call Setting.OnClick_FacebookPage");
			// The support and social links open in click order.
			Assert.Equal(new[] { "https://support.example/hc/en-us", "https://www.facebook.com/examplegamespage" }, Engine.OpenedUrls);
			Engine.ApplicationQuit();

			Relaunch();
			BootToLobby();
			sources = SoundManager.Instance.gameObject.GetComponents<AudioSource>();
			SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Button);
			// Both sound settings survive the relaunch and are obeyed before the settings popup is
			// opened again.
			Assert.False(sources[0].isPlaying || sources[1].isPlaying);
			Run("call Setting.Open");
			Run("call Setting.OnClick_EffectSound");
			SoundManager.Instance.PlayEffect(SoundManager.EFFECT.Button);
			// Re-enabling only effects lets the button effect play while music stays off.
			Assert.True(sources[1].isPlaying);
		}

		[Theory]
		[InlineData("7", 7, "You received 7 peanuts!")]
		[InlineData("0", 0, "There is no reward waiting for you.")]
		public void Check_process_reward_adds_the_peanuts_the_server_answers_or_shows_the_failure(string answer, long peanuts, string shown)
		{
			string form = null;
			// A local server stands in for the reward endpoint, capturing the request line and
			// body and answering with the test's text.
			using var server = Serve(context =>
			{
				form = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + new System.IO.StreamReader(context.Request.InputStream).ReadToEnd();
				return System.Text.Encoding.UTF8.GetBytes(answer);
			});
			BootToLobby();
			Run("call Setting.Open");
			Run("call Setting.OnClick_CheckProcess");
			// The wait is bounded so a hung request fails the test instead of hanging it.
			Assert.True(RunUntil(() => !Shown<LoadingIndicator>(), 30));
			// The request must be a POST carrying the player's user id and the game id as form
			// fields.
			Assert.Equal("POST /GameData/GameReward.aspx idx=" + MyInfo.Instance.UserID + "&gameid=YOUR_GAME_ID", form);
			Assert.Contains("i_txtContents: " + shown, Screen);
			// The answered number is credited as peanuts; an answer of zero shows the failure text
			// and adds nothing.
			Assert.Equal(peanuts, Count(ITEM_PREDEFINED_ID.PEANUT));
		}

		[Theory]
		[InlineData(true, "Your refund request was sent.")]
		[InlineData(false, "Please check your network connection.")]
		public void Settings_refund_restores_through_billing_when_online(bool internet, string shown)
		{
			HostSettings.Internet = internet;
			BootToLobby();
			Run("call Setting.Open");
			Run("call Setting.OnClick_Refund");
			Assert.Contains("i_txtContents: " + shown, Screen);
			// Refund never leaves the billing popup up, whether or not the restore could start.
			Assert.False(Shown<ConnectBilling>());
		}

		[Fact]
		public void Settings_GDPR_option_refused_is_stored_and_restarts()
		{
			BootToLobby();
			var popups = PopupManager.Instance;
			// Marking consent as given first lets the popup run the withdraw-and-quit path.
			SharedData.Instance.isGDPRAgreed = true;
			Run("call Setting.Open");
			Run("call Setting.OnClick_GDPR");
			Run("call GDPR.OnClick_Disagree false");
			Assert.Contains("The game won't able to use any longer", Screen);
			Run("call GDPR.OnClick_Quit_Yes");
			Assert.Equal(0, PlayerPrefs.GetInt("GDPRAgreed"));
			// A restart is detected as a return to the lobby with a new popup manager instance.
			Assert.True(RunUntil(() => InLobby && PopupManager.Instance != popups));
		}

		[Theory]
		[InlineData(true, 100, "ADRewardPopup/i_txtRewardCount: x100")]
		[InlineData(false, 0, "Please check your network connection.")]
		public void Lobby_reward_video_adds_the_configured_reward_or_asks_for_the_network(bool online, long coins, string shown)
		{
			(HostSettings.Internet, HostSettings.AdAvailable, HostSettings.AdRewarded) = (online, true, true);
			BootToLobby();
			Run("call LobbyUIManager.OnClick_AdRewardVideo");
			// Two frames are run before the ad result and any reward popup are checked.
			Engine.RunFrames(2);
			Assert.Contains(shown, Screen);
			Assert.Equal(coins, Count(ITEM_PREDEFINED_ID.COIN));
			Assert.False(Shown<LoadingIndicator>());
		}

		[Fact]
		public void Inspector_popups_open_with_their_data_and_close()
		{
			BootToLobby();
			var shown = new Dictionary<string, string>
			{
				["Country"] = "GRID/CountryItem(Clone)/i_txtCountryName: United States",
				["MissionPopup"] = "i_txtMissionSetNumber: Mission Set 1",
				["WeeklyEvent"] = "i_txtItemCount: 0 / 10",
				["DailyChallengePopup"] = "",
				["AssetStore"] = "AssetStore/i_tfmItemHolder/StoreProductItem(Clone)/i_txtValue: 380 Peanut",
				["RunningStore"] = "RunningStore/i_tfmItemHolder/SingleUseProductItem(Clone)/i_txtName: Mega Head Start",
				["DoubleCoinPopup"] = "DoubleCoinPopup/EventProductItem/Package/Item1/i_txtCount: 5000",
				["VehiclePopup"] = "VehiclePopup/i_txtPrice: 500",
			};
			foreach (var (popup, text) in shown)
			{
				Run("call " + popup + ".Open");
				// Each popup is found by name, must be active once opened and inactive once
				// closed; the name is the assertion message.
				Assert.True(Commands.Find(popup).gameObject.activeInHierarchy, popup);
				Assert.Contains(text, Screen);
				Run("call " + popup + ".OnClick_Close");
				Assert.False(Commands.Find(popup).gameObject.activeSelf, popup);
			}
			// After the country popup has been opened, its grid holds one row per country data
			// entry.
			Assert.Equal(CountryDataManager.Instance.CountryDataArray.Count, Live<CountryList>().i_objCountryListPanel.GRID.transform.childCount);
			Assert.NotNull(Live<CountryItem>().i_imgFlag.sprite);
			Assert.True(InLobby);
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Pending_purchase_is_credited_once_when_the_currency_tab_opens()
		{
			BootToLobby();
			// A saved purchase state is injected as if a paid purchase had not yet been credited.
			SharedData.Instance.inAppPurchaseState = "1000001;0";
			Run("call Store.Open 1");
			Assert.Contains("Your purchase is complete.", Screen);
			Assert.DoesNotContain("Starter Pack", Screen);
			Run("call ConfirmPopup.OnClick_OK");
			Run("call Store.Close");
			Run("call Store.Open 1");
			// Closing and reopening the tab, then relaunching, exercises every chance to credit
			// the same purchase again.
			Engine.ApplicationQuit();
			Relaunch();
			BootToLobby();
			Run("call Store.Open 1");
			// Worked totals: the pending purchase grants 30 peanuts and 3 ride boosts exactly once
			// despite three tab openings.
			Assert.Equal((30, 3), (Count(ITEM_PREDEFINED_ID.PEANUT), Count(ITEM_PREDEFINED_ID.T_USE_RIDE)));
			// The state string is left in the credited form.
			Assert.Equal("-1;1", SharedData.Instance.inAppPurchaseState);
		}

		[Fact]
		public void Buy_refuses_an_upgrade_level_without_the_level_below_it()
		{
			BootToLobby();
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 5000);
			var results = new List<BUY_RESULT_TYPE>();
			// Buying the product with id 3202 directly, without owning the level below it, reports
			// one invalid-argument result.
			ProductDataManager.Instance.Buy(ProductDataManager.Instance.GetById(3202), results.Add);
			Assert.Equal(new[] { BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT }, results);
			// The refused buy leaves item 32 at level 0 and the 5000 coins untouched.
			Assert.Equal((0, 5000), (Inventory.Instance.GetItem(32).Count, Count(ITEM_PREDEFINED_ID.COIN)));
		}

		[Fact]
		public void Cash_buy_answered_paid_is_credited_once_and_hides_a_bought_bundle()
		{
			HostSettings.Internet = true;
			BootToLobby();
			Run("call Store.Open 1");
			StandInStore.AnswerPaidOnce();
			Run("call EventProductItem[1].OnClick_Purchase");
			// The bundle credits peanuts, ride boosts and head starts in one go.
			Assert.Equal((30, 3, 3), (Count(ITEM_PREDEFINED_ID.PEANUT), Count(ITEM_PREDEFINED_ID.T_USE_RIDE), Count(ITEM_PREDEFINED_ID.T_MEGA_HEAD_START)));
			Assert.DoesNotContain("Starter Pack", Screen);
			Assert.Equal("-1;1", SharedData.Instance.inAppPurchaseState);
			Run("call Store.Close");
			Run("call Store.Open 1");
			// Reopening the tab does not credit the bundle a second time.
			Assert.Equal(30, Count(ITEM_PREDEFINED_ID.PEANUT));
		}

		[Fact]
		public void Upgrade_stops_at_its_maximum_level()
		{
			BootToLobby();
			// Item 32 is put directly at level 5, one below its maximum.
			Inventory.Instance.AddItem(32, 5);
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 40000);
			Run("call Store.Open 0");
			Run("call UpgradeProductItem[0].OnClick_Purchase");
			Run("call UpgradeProductItem[0].OnClick_Purchase");
			var upgrade = Live<UpgradeProductItem>();
			// Worked example: 40000 − 8000 = 32000 spent on the single level gained (5 to 6); the
			// second click at the maximum spends nothing.
			Assert.Equal((6, 8000), (Inventory.Instance.GetItem(32).Count, Count(ITEM_PREDEFINED_ID.COIN)));
			Assert.True(upgrade.i_txtFull.gameObject.activeSelf);
			Assert.False(upgrade.i_btnPurchase.gameObject.activeSelf);
			// At the maximum all six gauge segments are lit, the full label shows and the buy
			// button is hidden.
			Assert.Equal(6, upgrade.i_tfmGageHolder.Cast<Transform>().Count(t => t.gameObject.activeSelf));
		}
	}
}

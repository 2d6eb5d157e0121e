// The start: from the permission scene to the lobby, the consent and terms steps, login, restart and language change.
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.loading;
using tangent.tomrun.ui.common;
using tangent.tomrun.ui.popup;

namespace TomRun.Tests
{
	/// <summary>
	/// Each fact starts from the state GameTest's constructor builds: a new temporary data folder
	/// and freshly reset statics, so nothing carries over between facts.
	/// </summary>
	public class BootTests : GameTest
	{
		[Fact]
		public void Boot_shows_the_saved_coins_and_peanuts_in_the_lobby()
		{
			BootToLobby();
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 250);
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 7);

			// Relaunch resets every static but keeps PlayerPrefs, so the counts the second boot
			// shows can only come from saved data.
			Relaunch();
			BootToLobby();
			var top = Live<UITopInfo>();
			// The peanut count is read from i_txtDia.
			Assert.Equal(("250", "7"), (top.i_txtCoin.text, top.i_txtDia.text));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void First_run_deletes_what_was_saved_before_it()
		{
			// The stored format is "id,count". Seeding 900 coins before the first boot and
			// expecting 0 afterwards shows that the first run wipes earlier saves.
			PlayerPrefs.SetString("ItemList", (int)ITEM_PREDEFINED_ID.COIN + ",900");
			PlayerPrefs.Save();
			BootToLobby();
			Assert.Equal(0, Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN));
		}

		[Fact]
		public void Data_load_fills_every_table_and_joins_strings_to_their_rows()
		{
			BootToLobby();
			// Any data table that failed to load would leave an error starting with "LoadData".
			Assert.DoesNotContain(Engine.Errors, e => e.StartsWith("LoadData"));
			Assert.Equal("Coin", ItemDataManager.Instance.GetById(ITEM_PREDEFINED_ID.COIN).DisplayString);
			Assert.NotNull(MysteryBoxDataManager.Instance.PickReward(ITEM_PREDEFINED_ID.T_RANDOM_BOX, 0));
			Assert.NotNull(MysteryBoxDataManager.Instance.PickReward(ITEM_PREDEFINED_ID.T_SUPER_RANDOM_BOX, 0));
			Assert.NotNull(MissionManager.Instance.CurrentMissionSet.MissionList[0].DisplayString);
		}

		[Fact]
		public void GDPR_agreed_online_in_the_EU_goes_on_to_the_lobby()
		{
			(HostSettings.Internet, HostSettings.CountryCode) = (true, "de");
			Start();
			// The && short-circuits, so activeInHierarchy is read only once a GDPR component
			// exists.
			Assert.True(RunUntil(() => Live<GDPR>() && Live<GDPR>().gameObject.activeInHierarchy));
			Run("call Loading.OnClick_ShowGDPRDetails");
			// Single also fails if the details button opened more than one URL.
			Assert.Contains("gdprinfo", Engine.OpenedUrls.Single());
			Run("call GDPR.OnClick_Agree");
			Assert.True(RunUntil(() => InLobby));
			Assert.Equal(1, PlayerPrefs.GetInt("GDPRAgreed"));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void GDPR_refused_is_stored_and_quits()
		{
			(HostSettings.Internet, HostSettings.CountryCode) = (true, "fr");
			Start();
			Assert.True(RunUntil(() => Live<GDPR>() && Live<GDPR>().gameObject.activeInHierarchy));
			Assert.Contains("the game quit", Run("call GDPR.OnClick_Disagree false"));
			// The -1 default tells a stored 0 (refused) apart from a key that was never written.
			Assert.Equal(0, PlayerPrefs.GetInt("GDPRAgreed", -1));
		}

		[Theory]
		[InlineData(true, "us")]
		[InlineData(false, "de")]
		public void GDPR_is_not_asked_outside_the_EU_or_offline(bool internet, string country)
		{
			(HostSettings.Internet, HostSettings.CountryCode) = (internet, country);
			BootToLobby();
			// Both cases, online in the US and offline in Germany, reach the lobby with no GDPR
			// answer recorded.
			Assert.False(SharedData.Instance.isGDPRAgreed);
		}

		[Fact]
		public void Korean_terms_need_both_boxes_before_login()
		{
			HostSettings.Language = SystemLanguage.Korean;
			Start();
			// The ?. and == true keep the condition false, rather than throwing, while Loading
			// does not exist yet.
			Assert.True(RunUntil(() => Live<Loading>()?.i_objTermsOfUser.activeSelf == true));
			Run("call Loading.OnClick_FirstAgree");
			// The second click on the first box undoes the first, so after the next line only the
			// second box is ticked.
			Run("call Loading.OnClick_FirstAgree");
			Run("call Loading.OnClick_SecondAgree");
			// The 100-frame cap gives a short check that no lobby and no stored login type appear
			// while one box is still open.
			Assert.False(RunUntil(() => InLobby, 100));
			Assert.False(PlayerPrefs.HasKey("LoginType"));
			// Ticking the first box again leaves both boxes set, which is the test's condition for
			// going on to the lobby.
			Run("call Loading.OnClick_FirstAgree");
			Assert.True(RunUntil(() => InLobby));
			Assert.Equal(1, PlayerPrefs.GetInt("TermsOfUseAgreed"));
		}

		[Fact]
		public void Device_login_first_then_platform_login_is_kept()
		{
			BootToLobby();
			Assert.Equal((int)Loading.LoginType.Device, PlayerPrefs.GetInt("LoginType"));

			(HostSettings.Internet, HostSettings.SignedIn) = (true, true);
			// With internet and a signed-in user, this click is expected to switch the stored type
			// from Device to Platform.
			Run("call Setting.OnClick_Google");
			Assert.Equal((int)Loading.LoginType.Platform, PlayerPrefs.GetInt("LoginType"));
			Engine.ApplicationQuit();
			Relaunch();
			BootToLobby();
			Assert.True(SharedData.Instance.isPlatformLogin);
			Assert.Equal((int)Loading.LoginType.Platform, PlayerPrefs.GetInt("LoginType"));
		}

		[Fact]
		public void Restart_drops_Global_and_boots_again_to_the_lobby()
		{
			BootToLobby();
			// The old Global object is kept so the test can check afterwards that the restart
			// destroyed it.
			var global = GameObject.Find("Global");
			RestartToLobby();
			Assert.False(global);
			// Exactly one root named Global means the restart did not leave a second copy beside
			// the new one.
			Assert.Single(Engine.RootObjects(), root => root.name == "Global");
			Run("call Setting.Open");
			Run("call Setting.OnClick_Language");
			// Index 0 is expected to be Korean, as the stored SelectLanguage shows.
			Run("call LanguageItem[0].OnClick_Select");
			Run("call ConfirmPopup.OnClick_OK");
			Assert.Equal("Korean", PlayerPrefs.GetString("SelectLanguage"));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Language_chosen_in_the_settings_is_used_after_the_restart()
		{
			BootToLobby();
			Run("call Setting.Open");
			Run("call Setting.OnClick_Language");
			Assert.Contains("한국어", Screen);
			Run("call LanguageItem[0].OnClick_Select");
			Run("call ConfirmPopup.OnClick_OK");
			Assert.Equal("Korean", PlayerPrefs.GetString("SelectLanguage"));
			// The test waits until the mission label no longer reads the English "Missions", which
			// shows the restarted lobby uses the new language.
			Assert.True(RunUntil(() => InLobby && Live<SubMissionList>().i_txtMission.text != "Missions"));
			Assert.Contains("Missions/Title: 미션", Screen);
		}
	}
}

// Platform services through their stand-ins: billing, ads, sign-in, cloud save, achievements, more games, permission, network time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using GoogleMobileAds.Api;
using GooglePlayGames;
using StandIn;
using UnityEngine;
using Xunit;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.loading;
using tangent.tomrun.ui.popup;
using tangent.tomrun.www;

namespace TomRun.Tests
{
	public class PlatformTests : GameTest
	{
		static long Coins => Inventory.Instance.GetItemCount(ITEM_PREDEFINED_ID.COIN);
		/// <summary>
		/// The loading indicator is on while the game waits for an answer.
		/// </summary>
		static bool Waiting => PopupManager.Instance.i_objLoadingIndicator.gameObject.activeSelf;

		// The more-games list (null: none) and its images, but for the missing ones.
		static HttpListener ServeMoreGames(string list, string missingImage = "none")
		{
			HostSettings.Internet = true;
			// One 2x2 PNG is encoded once and served for every image.
			byte[] png = new Texture2D(2, 2).EncodeToPNG();
			return Serve(c =>
			{
				bool json = c.Request.Url.AbsolutePath.EndsWith(".json");
				if (json ? list == null : c.Request.Url.AbsolutePath.Contains(missingImage)) c.Response.StatusCode = 404;
				// A 404 is sent with an empty body.
				return c.Response.StatusCode == 404 ? new byte[0] : json ? Encoding.UTF8.GetBytes(list) : png;
			});
		}

		/// <summary>
		/// Builds a list with a DENY_APPID, a RATE of 100, one image URL per Key name, and four
		/// packages: com.kr allowed only in kr, com.notus denied in us and jp, com.us allowed in ca
		/// and us, and a last one with no country rule.
		/// </summary>
		static string MoreList(string deny = "com.other") => "{\"DENY_APPID\":\"" + deny + "\",\"RATE\":100,"
			+ string.Join(",", Enum.GetNames(typeof(Tangent_MoreGameManager.Key)).Select(k => $"\"{k}\":\"http://cdn.example/i/{k}\""))
			+ ",\"PACKAGE\":[" + Package("com.kr", allow: "kr") + "," + Package("com.notus", deny: "us|jp") + "," + Package("com.us", allow: "ca|us") + "," + Package("com.velrovo.puppy") + "]}";

		static string Package(string id, string allow = "", string deny = "") =>
			$"{{\"AOS_PACKAGE\":\"{id}\",\"AOS_ALLOW_CONTRY_CODE\":\"{allow}\",\"AOS_DENY_CONTRY_CODE\":\"{deny}\",\"IMG_URL\":\"http://cdn.example/i/{id}\"}}";

		/// <summary>
		/// Up to three icons are read; empty slots are dropped and the ids sorted, so the result
		/// does not depend on slot order.
		/// </summary>
		static string[] IconGames => Enumerable.Range(0, 3).Select(i => Live<Tangent_MoreGameIcon>(i)?.m_packageInfo.AOS_PACKAGE).Where(p => p != null).OrderBy(p => p).ToArray();

		[Fact]
		public void Restore_answers_failure_when_billing_never_started()
		{
			BootToLobby();
			HostSettings.Internet = true;
			Run("call Setting.OnClick_Refund");
			Assert.Contains("The refund request failed.", Screen);
			// With billing never started, the refund fails at once and the billing indicator must
			// not stay on.
			Assert.False(PopupManager.Instance.i_objConnectBilling.gameObject.activeSelf);
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void Rewarded_video_watched_without_reward_or_missing_gives_nothing_and_the_wait_ends(bool available)
		{
			(HostSettings.Internet, HostSettings.AdAvailable) = (true, available);
			BootToLobby();
			// One frame is enough for the wait to end in both cases with no coins given; the
			// rewarded ad is shown only when one is available.
			Run("call LobbyUIManager.OnClick_AdRewardVideo");
			Engine.Frame();
			Assert.Equal((0, false), (Coins, Waiting));
			Assert.Equal(available, MobileAds.Shown.Contains("rewarded"));
		}

		[Fact]
		public void Signing_out_in_the_settings_keeps_the_login_type_and_a_refused_boot_login_falls_back_to_device()
		{
			(HostSettings.Internet, HostSettings.SignedIn) = (true, true);
			BootToLobby();
			Run("call Setting.OnClick_Google");
			// The second click signs out; the stored login type stays Platform.
			Run("call Setting.OnClick_Google");
			Assert.False(Social.localUser.authenticated);
			Assert.Equal(((int)Loading.LoginType.Platform, true), (PlayerPrefs.GetInt("LoginType"), SharedData.Instance.isPlatformLogin));
			Engine.ApplicationQuit();

			Relaunch();
			// A sign-in refused at the next boot is expected to fall back to Device login.
			HostSettings.SignedIn = false;
			BootToLobby();
			Assert.Equal(((int)Loading.LoginType.Device, false), (PlayerPrefs.GetInt("LoginType"), SharedData.Instance.isPlatformLogin));
		}

		[Fact]
		public void Cloud_save_in_a_later_session_then_load_restarts_into_all_the_saved_progress()
		{
			(HostSettings.Internet, HostSettings.SignedIn) = (true, true);
			BootToLobby();
			// 3100 coins buy costume 1 for 3000, leaving 100 to be saved.
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 3100);
			Run("call CharacterSetting.Open 0");
			Run("call TabSelectCharacter.OnChange_DisplayCostume 1");
			Run("call TabSelectCharacter.OnClick_Select");
			MyInfo.Instance.SetMyTopScore(70);
			Engine.ApplicationQuit();

			Relaunch();
			BootToLobby();
			// These saved values, read in a second session, are what the cloud save holds and what
			// the load must bring back.
			string[] keys = { "ItemList", "CharacterList", "CostumeID", "MyTopScore", "AchievementProgress", "UserID", "FirstRun", "WeeklyEventObtainItemCount" };
			string[] saved = keys.Select(PlayerPrefs.GetString).ToArray();
			Run("call Setting.OnClick_CloudSave");
			Assert.Contains("Your game was saved to the cloud.", Screen);
			Run("call ConfirmPopup.OnClick_OK");
			// Every change after the save (50 coins, a weekly item, costume 0, a top score of 136)
			// must be undone by the load.
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 50);
			WeeklyEventManager.Instance.ObtainItem();
			Run("call CharacterSetting.Open 0");
			Run("call TabSelectCharacter.OnChange_DisplayCostume 0");
			Run("call TabSelectCharacter.OnClick_Select");
			MyInfo.Instance.SetMyTopScore(136);

			Run("call Setting.OnClick_CloudLoad");
			Run("call ConfirmPopup.OnClick_OK");
			Assert.Contains("Your game was loaded.", Screen);
			Run("call ConfirmPopup.OnClick_OK");
			var popups = PopupManager.Instance;
			Assert.True(RunUntil(() => InLobby && PopupManager.Instance != popups));
			Assert.Equal(saved, keys.Select(PlayerPrefs.GetString));
			// A load must not be treated as a first run.
			Assert.DoesNotContain(Engine.Errors, e => e.Contains("First Run"));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Cloud_load_with_nothing_saved_says_so_and_a_later_restart_keeps_the_progress()
		{
			(HostSettings.Internet, HostSettings.SignedIn) = (true, true);
			BootToLobby();
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 100);
			Engine.ApplicationQuit();
			Relaunch();
			BootToLobby();

			Run("call Setting.OnClick_CloudLoad");
			Run("call ConfirmPopup.OnClick_OK");
			Assert.Contains("No saved game was found.", Screen);
			Run("call ConfirmPopup.OnClick_OK");
			RestartToLobby();
			// With nothing found in the cloud, the restart keeps the local 100 coins.
			Assert.Equal(100, Coins);
		}

		[Theory]
		[InlineData(true, "achievements leaderboard")]
		[InlineData(false, "")]
		public void Platform_screens_ask_for_sign_in_and_progress_reaches_the_platform_only_when_signed_in(bool signedIn, string shown)
		{
			(HostSettings.Internet, HostSettings.SignedIn) = (true, signedIn);
			BootToLobby();
			Run("call GameCenterManager.ShowAchievementUI");
			Run("call GameCenterManager.ShowLeaderboardUI");
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.COIN, 300);
			Run("call SubMissionItem[0].OnClick_Purchase");

			// The test expects the game to have set a PlayGamesPlatform as Social.Active.
			var games = (PlayGamesPlatform)Social.Active;
			Assert.Equal(shown, string.Join(" ", games.ShownUI));
			// The sub-mission purchase reports 33 to this achievement; the platform records it
			// only when the user is signed in.
			Assert.Equal(signedIn, games.Progress.Contains(new KeyValuePair<string, double>("YOUR_ACHIEVEMENT_ID_1", 33)));
		}

		[Fact]
		public void More_games_show_the_games_of_the_country_open_the_store_and_close_into_the_boot()
		{
			using var server = ServeMoreGames(MoreList());
			Start();
			Assert.True(RunUntil(() => IconGames.Length > 0));
			// With the default country only com.us is expected.
			Assert.Equal(new[] { "com.us" }, IconGames);
			int icon = Enumerable.Range(0, 3).First(i => Live<Tangent_MoreGameIcon>(i).m_packageInfo.AOS_PACKAGE != null);
			Run($"call Tangent_MoreGameIcon[{icon}].OnClick");
			// A click opens the store page of the icon's package.
			Assert.Equal("market://details?id=com.us", Engine.OpenedUrls.Single());
			Run("call Tangent_MoreGameManager.OnClick_MoreGameClose");
			Assert.True(RunUntil(() => InLobby));
		}

		[Theory]
		[InlineData("kr", "com.kr com.notus")]
		[InlineData("br", "com.notus")]
		[InlineData("jp", "")]
		public void More_games_list_keeps_allowed_and_not_denied_countries_and_never_this_app(string country, string games)
		{
			HostSettings.CountryCode = country;
			using var server = ServeMoreGames(MoreList());
			Start();
			// The test waits until 7 background textures have loaded and 3 more frames before
			// reading the icons.
			Assert.True(RunUntil(() => Live<Tangent_MoreGameManager>()?.textureBG.Count == 7));
			Engine.RunFrames(3);
			// kr keeps com.kr (allowed) and com.notus (not denied); br keeps only com.notus; jp
			// keeps nothing, as com.notus denies it and the others allow other countries.
			Assert.Equal(games, string.Join(" ", IconGames));
		}

		[Theory]
		[InlineData(null, "none")]
		[InlineData("com.x|com.velrovo.puppy", "none")]
		[InlineData("com.other", "MORE_IMG_URL")]
		[InlineData("", "none")]
		public void More_games_close_and_the_boot_goes_on_without_a_list_for_this_app_or_an_image(string deny, string missingImage)
		{
			// null gives a 404 for the list, "" gives an empty list body, a deny value naming the
			// last package's id denies this app, and "com.other" serves a list with its
			// MORE_IMG_URL image missing.
			using var server = ServeMoreGames(deny?.Length > 0 ? MoreList(deny) : deny, missingImage);
			BootToLobby();
			// An image that was not found must not be cached.
			Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "DnImages", missingImage + ".png")));
			Assert.Empty(Exceptions);
		}

		[Fact]
		public void Refused_phone_permission_is_explained_and_the_app_quits()
		{
			(HostSettings.Platform, HostSettings.Permission) = (RuntimePlatform.Android, HostSettings.PermissionAnswer.Refused);
			Start();
			Engine.Frame();
			Assert.Contains("This permission is for identifying devices.", Screen);
			// The first OK shows a second message; the next OK quits, with the Permission scene
			// still active.
			Run("call PermissionPopup.OnClick_OK");
			Assert.Contains("Assess setting cancelled.", Screen);
			Assert.Contains("the game quit", Run("call PermissionPopup.OnClick_OK"));
			Assert.Equal("Permission", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		}

		[Fact]
		public void Network_time_is_read_from_the_Date_header_of_the_server()
		{
			// The time comes from the server's Date header, read as UTC.
			using var server = Serve(c => { c.Response.Headers["Date"] = "Tue, 01 Jan 2030 12:00:00 GMT"; return new byte[0]; });
			Start();
			Assert.True(RunUntil(() => NetworkTimeManager.Instance));
			// The RequestUTC coroutine is started by a command and given 2 frames to finish.
			Run("call NetworkTimeManager.StartCoroutine RequestUTC");
			Engine.RunFrames(2);
			Assert.Equal(new DateTime(2030, 1, 1, 12, 0, 0, DateTimeKind.Utc), NetworkTimeManager.Instance.ConnectTime);
		}

		[Fact]
		public void WWW_helper_calls_back_once_when_answered_or_timed_out()
		{
			using var server = Serve(c => Encoding.UTF8.GetBytes("ok"));
			Start();
			Assert.True(RunUntil(() => WWWManager.Instance));
			var answers = new List<string>();
			WWWManager.Instance.RequestWWW_Get("http://game.example/ping", (timeout, www) => answers.Add(timeout + " " + www.text));
			// A timeout of 0 makes the second request time out; each callback runs once, the
			// answered one first.
			WWWManager.Instance.RequestWWW_Get("http://game.example/slow", (timeout, www) => answers.Add(timeout + " timed out"), 0);
			Engine.RunFrames(5);
			Assert.Equal(new[] { "False ok", "True timed out" }, answers);
		}

		[Fact]
		public void Phone_permission_is_explained_in_the_system_language()
		{
			(HostSettings.Platform, HostSettings.Permission, HostSettings.Language) = (RuntimePlatform.Android, HostSettings.PermissionAnswer.Refused, SystemLanguage.Japanese);
			Start();
			Engine.Frame();
			// With a Japanese system language the permission title is shown in Japanese.
			Assert.Contains("PermissionPopup/i_txtTitle: <「電話をかける」と「管理」>", Screen);
		}
	}
}

// Around the run: pause, continue, result chain, review prompt, missions, achievements, daily and weekly events, banners.
using System;
using System.Collections.Generic;
using System.Linq;
using GoogleMobileAds.Api;
using GooglePlayGames;
using StandIn;
using UnityEngine;
using Xunit;
using tangent.gamelib.usertask;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.ui.common;
using tangent.tomrun.ui.game.countdown;
using tangent.tomrun.ui.game.pause;
using tangent.tomrun.ui.game.result;
using tangent.tomrun.ui.game.running;
using tangent.tomrun.ui.lobby;
using tangent.tomrun.ui.popup;

namespace TomRun.Tests
{
	/// <summary>
	/// Tests of what happens around a run's end, driven through the GameTest helpers: Run sends an
	/// input or a named call, RunUntil steps frames until its condition holds (false if its frame
	/// limit passes first), and Live finds the live component. Most tests boot to the lobby
	/// themselves, so none depends on state left by another.
	/// </summary>
	public class ResultTests : GameTest
	{
		/// <summary>
		/// Read after a run has ended too, where it still holds the finished run's score and coins.
		/// </summary>
		static RunningData RunData => GameDataManager.Instance.RunningData;
		static long Count(ITEM_PREDEFINED_ID id) => Inventory.Instance.GetItemCount(id);
		/// <summary>
		/// A destroyed Unity component converts to false, so a destroyed panel counts as not shown
		/// instead of throwing; activeInHierarchy also treats a panel hidden by a parent as not
		/// shown.
		/// </summary>
		static bool Shown(Component c) => c && c.gameObject.activeInHierarchy;
		/// <summary>
		/// Uses the result UI object's own activeSelf, so a hidden parent does not make it read as
		/// closed.
		/// </summary>
		static bool ResultShown => Live<Result>().i_objResultUI.activeSelf;

		/// <summary>
		/// The tap is the start input from the lobby; the 60 frames let the start sequence play out
		/// so later steps meet a running game.
		/// </summary>
		void StartRun()
		{
			Run("tap");
			Engine.RunFrames(60);
		}

		/// <summary>
		/// Sends the same named call once per Run; a count of zero sends nothing.
		/// </summary>
		void Call(string handler, int times)
		{
			for (int i = 0; i < times; i++) Run("call " + handler);
		}

		// With no input the runner meets the start pattern's first hurdle (about 145 frames after the start button).
		static void Die() => Assert.True(RunUntil(() => Shown(Live<Continue>()), 150));

		// Dies, then declines the continue with the back key once its grace time is over.
		void ToResult()
		{
			Die();
			Engine.RunFrames(20);
			Run("key Escape");
		}

		/// <summary>
		/// Waits for both the high score screen and its tap prompt before tapping, so the tap never
		/// lands while the screen is still animating in.
		/// </summary>
		void TapHighscore()
		{
			Assert.True(RunUntil(() => Shown(Live<Highscore>()) && Live<Highscore>().i_objTapToContinue.activeSelf, 60));
			Run("call Highscore.OnClick_Tap");
		}

		/// <summary>
		/// The high score screen comes up only for some runs, so it is tapped away only when
		/// present; either way the result panel must be up afterwards.
		/// </summary>
		void ToResultPanel()
		{
			ToResult();
			if (Shown(Live<Highscore>())) TapHighscore();
			Assert.True(ResultShown);
		}

		// Taps through the mystery box popup; each shown reward must already be in the inventory (on top of `before`).
		void OpenBoxes(List<long> shown, Func<long> total, long before)
		{
			var box = Live<OpenMysteryBox>();
			// Loops while the popup stays up, so it opens as many boxes as are queued; each box
			// takes one tap to open and one to continue.
			while (Shown(box))
			{
				Assert.True(RunUntil(() => box.i_objTapToOpen.activeSelf, 60));
				Run("call OpenMysteryBox.OnClick_Tap");
				Assert.True(RunUntil(() => box.i_objTapToContinue.activeSelf, 60));
				// The first two characters of the reward text come before the number and are
				// skipped before parsing.
				shown.Add(long.Parse(box.i_txtRewardCount.text.Substring(2)));
				// The check runs after every box: with before = 10 and rewards of 3 and then 5,
				// the total must read 13 and then 18.
				Assert.Equal(before + shown.Sum(), total());
				Run("call OpenMysteryBox.OnClick_Tap");
			}
		}

		/// <summary>
		/// The preferences are written after the relaunch and before the boot, so the boot reads
		/// them as saved data; with no pairs this is a plain reboot.
		/// </summary>
		static void Restart(params (string key, string value)[] prefs)
		{
			Engine.ApplicationQuit();
			Relaunch();
			foreach (var (key, value) in prefs) PlayerPrefs.SetString(key, value);
			BootToLobby();
		}

		/// <summary>
		/// At 02:00 UTC this gives 04:00 today; at 05:00 UTC it gives Date plus 28 hours, which is
		/// 04:00 tomorrow.
		/// </summary>
		static DateTime Next04Utc => DateTime.UtcNow.TimeOfDay < TimeSpan.FromHours(4) ? DateTime.UtcNow.Date.AddHours(4) : DateTime.UtcNow.Date.AddHours(28);

		[Fact]
		public void Pause_button_shows_the_mission_gauge_and_back_resumes_after_3_2_1()
		{
			BootToLobby();
			StartRun();
			Run("call Running.OnClick_Pause");
			Assert.True(Live<Pause>().i_objPauseUI.activeSelf);
			// A fresh save has no mission progress, so the gauge reads 0% with reward x2.
			Assert.Equal(("0%", "x2"), (Live<MissionGauge>().i_txtRatio.text, Live<MissionGauge>().i_txtReward.text));
			long score = RunData.Score;
			// Thirty frames spent paused must leave the score unchanged.
			Engine.RunFrames(30);
			Assert.Equal(score, RunData.Score);

			Run("key Escape");
			var countdown = Live<Countdown>();
			var digits = new List<string>();
			// Records the digit sprite's name on every frame until the countdown hides, so
			// Distinct must come out as exactly 3, 2, 1 in that order.
			Assert.True(RunUntil(() => { digits.Add(countdown.i_imgRemainTime.sprite.name); return !Shown(countdown); }, 120));
			Assert.Equal(new[] { "3", "2", "1" }, digits.Distinct());
			Assert.False(Live<Pause>().i_objPauseUI.activeSelf);
			Engine.RunFrames(30);
			// Only after the countdown does the score grow again.
			Assert.True(RunData.Score > score);
		}

		[Fact]
		public void Home_from_pause_returns_to_the_lobby_without_the_runs_coins_and_saves_again()
		{
			BootToLobby();
			StartRun();
			// Three coins are collected in the run; with an ad available, leaving shows exactly
			// one interstitial.
			Call("GameUIManager.ObtainCoin", 3);
			HostSettings.AdAvailable = true;
			Run("key Escape");
			Run("call Pause.OnClick_Home");
			Assert.True(InLobby);
			Assert.Equal("interstitial", MobileAds.Shown.Single());
			// Leaving from pause banks none of the run's coins.
			Assert.Equal(0, Count(ITEM_PREDEFINED_ID.COIN));
			// Adding items saves the item list, and the saved text must contain "3,2", which shows
			// saving still works after leaving this way.
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.PEANUT, 2);
			Assert.Contains("3,2", PlayerPrefs.GetString("ItemList"));
		}

		[Fact]
		public void Continue_clock_runs_out_into_the_result()
		{
			BootToLobby();
			StartRun();
			Die();
			// The game state is already GAME_END while the continue panel is offering a revive.
			Assert.Equal(InGameManager.STATE.GAME_END, InGameManager.Instance.GetState());
			var panel = Live<Continue>();
			// Opened again while its clock runs, the panel starts its one clock over.
			Engine.RunFrames(60);
			Run("call GameUIManager.OnTomDead");
			// Counts frames from the reopen until the panel hides; with a frame time of 0.05 and a
			// continueTime of 5, that must be 100 to 104 frames.
			int frames = 0;
			Assert.True(RunUntil(() => { frames++; return !Shown(panel); }, 200));
			Assert.InRange(frames * HostSettings.FrameTime, TomInGameConfig.config.continueTime, TomInGameConfig.config.continueTime + 0.2f);
			// When the clock runs out, the high score screen follows.
			Assert.True(Shown(Live<Highscore>()));
		}

		[Fact]
		public void Continue_short_of_peanuts_offers_the_store_and_holds_the_clock()
		{
			BootToLobby();
			StartRun();
			Die();
			// With no peanuts, Save Me opens a confirm popup instead of reviving.
			Run("call Continue.OnClick_SaveMe");
			Assert.Contains("You need 1 more peanuts", Screen);
			Run("call ConfirmPopup.OnClick_OK");
			Assert.True(Live<StorePopup>().IsOpen);
			// While the store is open the clock is held: 200 frames pass and the panel is still
			// up.
			Engine.RunFrames(200);
			Assert.True(Shown(Live<Continue>()));
			// Back closes only the store; the clock then resumes and hides the panel within 160
			// frames.
			Run("key Escape");
			Assert.True(!Live<StorePopup>().IsOpen && Shown(Live<Continue>()));
			Assert.True(RunUntil(() => !Shown(Live<Continue>()), 160));
		}

		[Fact]
		public void Continue_ad_reward_is_added_and_the_clock_waits_for_its_popup()
		{
			(HostSettings.Internet, HostSettings.AdAvailable, HostSettings.AdRewarded) = (true, true, true);
			BootToLobby();
			StartRun();
			Die();
			Run("call Continue.OnClick_AdRewardVideo");
			Assert.True(RunUntil(() => Shown(Live<ADRewardPopup>()), 10));
			// The peanut is already in the inventory before the reward popup is tapped.
			Assert.Equal(1, Count(ITEM_PREDEFINED_ID.PEANUT));
			Engine.RunFrames(200);
			Assert.True(Shown(Live<Continue>()));
			Run("call ADRewardPopup.OnClick_Tap");
			// After the tap, the panel shows the single peanut now held.
			Assert.Equal("1", Live<Continue>().i_txtRemainKey.text);
			// The tap restarts the clock: the panel is still up after 140 frames and gone within
			// 20 more.
			Assert.False(RunUntil(() => !Shown(Live<Continue>()), 140));
			Assert.True(RunUntil(() => !Shown(Live<Continue>()), 20));
		}

		[Fact]
		public void Result_banks_and_reports_then_opens_boxes_weekly_reward_high_score_and_counts_coins_up()
		{
			(HostSettings.Internet, HostSettings.SignedIn) = (true, true);
			BootToLobby();
			// This signs in, so the score can be reported to the platform.
			Run("call Setting.OnClick_Google");
			Inventory.Instance.AddItem(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, 1);
			StartRun();
			// Two boxes and ten weekly items are collected in the run; ten finish the weekly event
			// at its starting target.
			Call("GameUIManager.ObtainItem MYSTERY_BOX", 2);
			Call("GameUIManager.ObtainItem WEEKLY_ITEM", 10);
			var boxItems = new[] { ITEM_PREDEFINED_ID.COIN, ITEM_PREDEFINED_ID.PEANUT, ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, ITEM_PREDEFINED_ID.T_2X_OBTAIN_START, ITEM_PREDEFINED_ID.T_USE_RIDE };
			// Counts every item a box can pay, and coins are among them, so OpenBoxes starts from
			// the coins held after the run.
			Func<long> rewards = () => boxItems.Sum(Count);
			ToResult();

			// ResultScore is the banked score; it becomes the top score and is reported.
			long coins = RunData.Coin, score = GameDataManager.Instance.ResultScore;
			Assert.Equal(score, MyInfo.Instance.MyTopScore);
			Assert.Contains(PlayGamesPlatform.Instance.Scores, s => s.Value == score);
			var shown = new List<long>();
			OpenBoxes(shown, rewards, coins);
			Assert.Equal(2, shown.Count);

			var weekly = Live<WeeklyEventReward>();
			Assert.True(Shown(weekly));
			// After the two run boxes, the weekly reward shows its choice menu; Open Now adds one
			// more box, three in all.
			Assert.True(RunUntil(() => weekly.i_objChoiceMenu.activeSelf, 70));
			Run("call WeeklyEventReward.OnClick_OpenNow");
			OpenBoxes(shown, rewards, coins);
			Assert.Equal(3, shown.Count);
			Assert.False(Shown(weekly));

			// The high score screen shows the banked score and holds back the result panel until
			// it is tapped.
			Assert.Equal(score.ToString(), Live<Highscore>().i_txtScore.text);
			Assert.False(ResultShown);
			TapHighscore();
			Assert.True(ResultShown);
			var texts = Live<Score>();
			// The panel starts from the run's own score and, 120 frames later, has counted up to
			// the banked score and the coin count.
			Assert.Equal(RunData.Score.ToString("N0"), texts.i_txtScore.text);
			Engine.RunFrames(120);
			Assert.Equal((score.ToString("N0"), coins.ToString()), (texts.i_txtScore.text, texts.i_txtCoin.text));
			// Banked score is the run score plus twice the coins: a run score of 300 with 20 coins
			// banks 340.
			Assert.Equal(RunData.Score + coins * 2, score);
		}

		[Fact]
		public void Result_play_again_starts_a_run_and_shop_and_character_open_their_lobby_tabs()
		{
			BootToLobby();
			StartRun();
			ToResultPanel();
			// Play hides the result and, within 30 frames, has a new run PLAYING with its score
			// rising.
			Run("call Result.OnClick_Play");
			Assert.False(ResultShown);
			Engine.RunFrames(30);
			Assert.Equal(InGameManager.STATE.PLAYING, InGameManager.Instance.GetState());
			Assert.True(RunData.Score > 0);

			ToResultPanel();
			// Shop returns to the lobby with the store open; back closes it, so the next tap
			// starts a run.
			Run("call Result.OnClick_Shop Store");
			Assert.True(InLobby);
			Assert.True(Live<tangent.tomrun.ui.lobby.store.Store>().gameObject.activeSelf);
			Run("key Escape");
			StartRun();
			ToResultPanel();
			Run("call Result.OnClick_Me CharacterSetting");
			Assert.True(Live<tangent.tomrun.ui.lobby.character_setting.CharacterSetting>().gameObject.activeSelf);
		}

		[Fact]
		public void Result_ad_reward_adds_the_configured_item()
		{
			(HostSettings.Internet, HostSettings.AdAvailable, HostSettings.AdRewarded) = (true, true, true);
			BootToLobby();
			StartRun();
			ToResultPanel();
			Run("call Result.OnClick_AdRewardVideo");
			Assert.True(RunUntil(() => Shown(Live<ADRewardPopup>()), 10));
			// The reward is 200 coins on top of the run's coins, and the popup shows x200.
			Assert.Equal((RunData.Coin + 200, "x200"), (Count(ITEM_PREDEFINED_ID.COIN), Live<ADRewardPopup>().i_txtRewardCount.text));
		}

		[Fact]
		public void Review_is_asked_once_after_the_configured_number_of_runs()
		{
			BootToLobby();
			// With the setting at 3, the first run's Home shows no prompt, the next run's back key
			// shows it, and the run after that does not.
			SharedData.Instance.reviewGamePlayCount = 3;
			StartRun();
			ToResultPanel();
			Run("call Result.OnClick_Home");
			Assert.DoesNotContain("review", Screen);
			for (int i = 0; i < 2; i++)
			{
				StartRun();
				ToResultPanel();
				Run("key Escape");
				Assert.Equal(i == 0, Screen.Contains("leave us a review"));
				if (i == 0) Run("call ConfirmPopup.OnClick_OK");
			}
			// Only the OK on that prompt opens a URL, exactly one.
			Assert.Equal("market://details?id=com.velrovo.puppy", Engine.OpenedUrls.Single());
		}

		[Fact]
		public void Run_events_advance_the_missions_which_survive_a_restart_and_a_full_set_pays_and_moves_on()
		{
			BootToLobby();
			StartRun();
			// One jump and one coin in the run.
			Run("swipe up");
			Engine.RunFrames(5);
			Run("call GameUIManager.ObtainCoin");
			ToResultPanel();
			Run("call Result.OnClick_Home");
			// The saved progress's last three fields are the three missions' counts, as the
			// restart below reads them back; here they are jump 1, the run's coins, and 1.
			Assert.Equal("1,1,1," + RunData.Coin + ",1", PlayerPrefs.GetString("MissionProgress"));

			// Restarting with counts 9, 99 and 2 means one jump and one coin complete two
			// missions; the jump mission's banner reads "Jump 10 times".
			Restart(("MissionProgress", "1,1,9,99,2"));
			Assert.Equal(new[] { 9L, 99, 2 }, MissionManager.Instance.CurrentMissionSet.MissionList.Select(m => m.ProgressCount));
			StartRun();
			Run("swipe up");
			Engine.RunFrames(5);
			Run("call GameUIManager.ObtainCoin");
			Assert.Equal(2, MissionManager.Instance.CurrentMissionSet.CompleteCount);
			Assert.Equal("Jump 10 times", Live<CompleteSubMission>().i_txtSubMission.text);
			ToResult();
			// By the result the set has finished and paid: set number 2, one peanut, two
			// multiplier items; the saved counts restart at zero for set 2.
			Assert.Equal((2, 1L, 2L, 1L), (MissionManager.Instance.CurrentMissionSetNumber, Count(ITEM_PREDEFINED_ID.PEANUT), Count(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE), RunData.ScoreMultiplier_Base));
			Assert.Equal("1,2,0,0,0", PlayerPrefs.GetString("MissionProgress"));
			// The set's completion banner follows within 600 frames, showing x2 and x1.
			Assert.True(RunUntil(() => Shown(Live<CompleteMissionSet>()), 600));
			Assert.Equal(("x2", "x1"), (Live<CompleteMissionSet>().i_txtMultiplier.text, Live<CompleteMissionSet>().i_txtKey.text));
		}

		[Fact]
		public void Run_events_advance_the_achievements_with_banner_platform_report_and_saved_progress()
		{
			(HostSettings.Internet, HostSettings.SignedIn) = (true, true);
			BootToLobby();
			Run("call Setting.OnClick_Google");
			StartRun();
			// Starting the run alone completes the sub achievement named Record Breaker and
			// reports progress 20 to the platform.
			Assert.Equal("Record Breaker", Live<CompleteSubAchievement>().i_txtName.text);
			Assert.Contains(PlayGamesPlatform.Instance.Progress, p => p.Key == "YOUR_ACHIEVEMENT_ID_5" && p.Value == 20);
			ToResult();
			// The run's achievement counts are saved, and after a restart the Runner achievement's
			// first sub still reads 1.
			Assert.Contains(";0,0,1,1,1;", PlayerPrefs.GetString("AchievementProgress"));

			Restart();
			var runs = AchievementManager.Instance.AllAchievementList.First(a => a.DisplayString == "Runner");
			Assert.Equal(1, runs.GetSubAchievement(0).ProgressCount);
		}

		[Fact]
		public void Daily_letters_fill_the_word_and_pay_the_day()
		{
			BootToLobby();
			var daily = DailyMissionDataManager.Instance;
			StartRun();
			// One letter per character of the day's word completes it and pays 500 coins at once.
			Call("TomInGameManager.OnGettingLetter", daily.CurrentMissionWord.Length);
			Assert.Equal(500, Count(ITEM_PREDEFINED_ID.COIN));
			Assert.True(daily.CurrentMissionSuccess);
			ToResult();
			// The success flag is saved as "1", and the completion banner later shows 500.
			Assert.Equal("1", PlayerPrefs.GetString("CurrentDailyMissionSuccess"));
			Assert.True(RunUntil(() => Shown(Live<CompleteDailyMission>()), 600));
			Assert.Equal("500", Live<CompleteDailyMission>().i_txtCount.text);
		}

		[Theory]
		[InlineData("1", -1, 3)]
		[InlineData("0", -1, 1)]
		[InlineData("1", -25, 1)]
		public void Daily_rollover_starts_a_new_word_counts_the_streak_only_after_a_finished_one_and_expires_next_at_04_UTC(string success, int hoursAgo, int days)
		{
			BootToLobby();
			string word = DailyMissionDataManager.Instance.CurrentMissionWord;
			// Cases: a finished word that expired an hour ago moves the saved day 2 on to 3; an
			// unfinished one, or one that expired over a day ago, drops back to 1.
			Restart(("CurrentDailyMissionSuccess", success), ("DailyMissionDayCount", "2"), ("ObtainLetterCount", "2"),
				("CurrentDailyMissionExpireDateTime", DateTime.UtcNow.AddHours(hoursAgo).ToBinary().ToString()));
			var daily = DailyMissionDataManager.Instance;
			// In every case letters go to 0, success clears, the new expiry is the next 04:00 UTC,
			// and a different word appears on screen.
			Assert.Equal((days, 0, false, Next04Utc), (daily.DayCount, daily.ObtainLetterCount, daily.CurrentMissionSuccess, daily.CurrentMissionExpireDateTime));
			Assert.NotEqual(word, daily.CurrentMissionWord);
			Assert.Contains(daily.CurrentMissionWord, Screen);
		}

		[Fact]
		public void Weekly_items_complete_the_event_with_banner_and_result_reward_raise_and_a_new_week_resets()
		{
			BootToLobby();
			RestartToLobby();
			StartRun();
			Call("GameUIManager.ObtainItem WEEKLY_ITEM", 10);
			Assert.True(WeeklyEventManager.Instance.IsDone);
			Assert.True(RunUntil(() => Shown(Live<CompleteWeeklyEvent>()), 300));
			ToResult();
			var weekly = Live<WeeklyEventReward>();
			// The result's weekly reward offers x1 to open now or x3 to raise.
			Assert.Equal(("x1", "x3"), (weekly.i_txtRewardCount_OpenNow.text, weekly.i_txtRewardCount_Raise.text));
			Assert.True(RunUntil(() => weekly.i_objChoiceMenu.activeSelf, 70));
			// Raise skips the box opening: the raise count becomes 1, the target 30, and the high
			// score screen follows.
			Run("call WeeklyEventReward.OnClick_Raise");
			Assert.Equal((1, 30), (WeeklyEventManager.Instance.RaiseCount, WeeklyEventManager.Instance.TargetItemCount));
			Assert.True(Shown(Live<Highscore>()));

			// A start time eight days back begins a new week: week 1 with counts reset, and the
			// lobby shows 0/10.
			Restart(("WeeklyEventStartTime", DateTime.Now.AddDays(-8).ToBinary().ToString()));
			Assert.Equal((1, 0, 0), (WeeklyEventManager.Instance.CurrentWeekNumber, WeeklyEventManager.Instance.ObtainItemCount, WeeklyEventManager.Instance.RaiseCount));
			Assert.Equal("0/10", Live<tangent.tomrun.ui.lobby.main.WeeklyHunt>().i_txtCount.text);
		}

		[Fact]
		public void Top_banners_wait_in_a_queue_and_show_one_after_another()
		{
			BootToLobby();
			Run("call GameUIManager.ObtainLetter");
			Call("GameUIManager.ObtainItem WEEKLY_ITEM", 10);
			var word = Live<DailyMissionWord>().GetComponent<RectTransform>();
			var weekly = Live<CompleteWeeklyEvent>();
			// The letter banner slides in to y -100 while the weekly banner waits its turn: not
			// within 90 frames, but within 30 more.
			Assert.True(RunUntil(() => word.anchoredPosition.y == -100, 20));
			Assert.False(RunUntil(() => Shown(weekly), 90));
			Assert.True(RunUntil(() => Shown(weekly), 30));
			// By the time the weekly banner shows, the word banner is back at y 100.
			Assert.Equal(100, word.anchoredPosition.y);
			Assert.True(RunUntil(() => weekly.GetComponent<RectTransform>().anchoredPosition.y == -100, 20));
		}

		[Fact]
		public void Progress_types_add_take_or_keep_the_largest_count_of_their_targets_and_stop_at_complete()
		{
			var types = new[] { UserTask.PROGRESS_TYPE.INCREMENTAL, UserTask.PROGRESS_TYPE.SINGLE_DATA, UserTask.PROGRESS_TYPE.ACCUMULATED_VALUE };
			// Three tasks, one per progress type, each with target 10 counting coin OBTAIN events.
			var tasks = types.Select(t => new UserTask(0, 10, (int)USERTASK_EVENT_TYPE.OBTAIN, new HashSet<int> { (int)ITEM_PREDEFINED_ID.COIN }, t, 0)).ToArray();
			foreach (var (evt, item, count) in new[] { (USERTASK_EVENT_TYPE.OBTAIN, ITEM_PREDEFINED_ID.COIN, 4), (USERTASK_EVENT_TYPE.OBTAIN, ITEM_PREDEFINED_ID.COIN, 3),
				(USERTASK_EVENT_TYPE.OBTAIN, ITEM_PREDEFINED_ID.PEANUT, 9), (USERTASK_EVENT_TYPE.BUY, ITEM_PREDEFINED_ID.COIN, 9) })
				foreach (var task in tasks) task.OnProgressEvent((int)evt, (int)item, count, 0);
			// Peanut and BUY events are ignored; after coins of 4 and 3, INCREMENTAL sums to 7,
			// SINGLE_DATA keeps the last 3, and ACCUMULATED_VALUE keeps the largest 4.
			Assert.Equal(new[] { 7L, 3, 4 }, tasks.Select(t => t.ProgressCount));
			foreach (var task in tasks) task.OnProgressEvent((int)USERTASK_EVENT_TYPE.OBTAIN, (int)ITEM_PREDEFINED_ID.COIN, 12, 0);
			// An event of 12 completes all three, and each stops at the target of 10.
			Assert.All(tasks, t => Assert.True(t.IsComplete && t.ProgressCount == 10));
			// A completed task takes no more progress and returns 0.
			Assert.Equal(0, tasks[0].OnProgressEvent((int)USERTASK_EVENT_TYPE.OBTAIN, (int)ITEM_PREDEFINED_ID.COIN, 1, 0));
		}

		[Fact]
		public void Reset_mask_clears_a_run_count_on_an_item_pickup_but_not_on_coins()
		{
			BootToLobby();
			// Picks the first achievement whose reset event is an item pickup.
			var sub = AchievementManager.Instance.AllAchievementList.First(a => a.ResetEventTypeIDList == (int)USERTASK_RESET_EVENT_TYPE.ON_OBTAIN_ITEM).GetSubAchievement(0);
			var tasks = UserTaskManager.Instance;
			// Coins before OnStartRunning count nothing.
			tasks.OnObtainItem((int)ITEM_PREDEFINED_ID.COIN, 5);
			Assert.Equal(0, sub.ProgressCount);
			tasks.OnStartRunning();
			tasks.OnObtainItem((int)ITEM_PREDEFINED_ID.COIN, 5);
			tasks.OnObtainItem((int)ITEM_PREDEFINED_ID.Coin, 2);
			Assert.Equal(7, sub.ProgressCount);
			// A magnet pickup resets the run count to 0.
			tasks.OnObtainItem((int)ITEM_PREDEFINED_ID.MAGNET, 1);
			Assert.Equal(0, sub.ProgressCount);
		}

		[Fact]
		public void A_set_completes_with_its_last_mission_and_the_last_set_repeats()
		{
			BootToLobby();
			// Starts on set 6 with counts of -1, 2 and 49999.
			Restart(("MissionProgress", "1,6,-1,2,49999"));
			var set = MissionManager.Instance.CurrentMissionSet;
			UserTaskManager.Instance.OnObtainItem((int)ITEM_PREDEFINED_ID.Score, 1);
			Assert.Equal((2, 6), (set.CompleteCount, set.Index));
			// Ending the run on the last set repeats it: the set number stays 6 and all counts
			// return to zero.
			UserTaskManager.Instance.OnEndRunning(500);
			Assert.Equal(6, MissionManager.Instance.CurrentMissionSetNumber);
			Assert.Equal(new[] { 0L, 0, 0 }, MissionManager.Instance.CurrentMissionSet.MissionList.Select(m => m.ProgressCount));
			Assert.Equal((7L, 3L), (Count(ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE), Count(ITEM_PREDEFINED_ID.PEANUT)));
		}

		[Fact]
		public void Weekly_target_grows_with_each_raise_and_completes_at_exactly_the_target()
		{
			BootToLobby();
			var weekly = WeeklyEventManager.Instance;
			int completed = 0;
			weekly.OnWeeklyEventComplete += () => completed++;
			weekly.Raise();
			weekly.Raise();
			// Two raises give a target of 60, of which 30 come from the raises, and 6 reward
			// boxes.
			Assert.Equal((60, 30, 6), (weekly.TargetItemCount, weekly.GetTargetItemCount_AddedByRaise(2), weekly.GetRewardBoxCount(2)));
			// The completion event fires exactly once, at the 60th item.
			for (int i = 0; i < 60; i++) weekly.ObtainItem();
			Assert.Equal((1, true), (completed, weekly.IsDone));
		}

		[Fact]
		public void Box_rewards_follow_the_weights_of_the_box_type_column()
		{
			var rows = new CSV2Class<MysteryBoxItemData>();
			// In the COMMON column the weights are 3, 1 and 0, so coins should be about 3 in 4:
			// near 3000 of 4000 picks, allowed between 2800 and 3200.
			rows.Load("ItemID,CountMin,CountMax,Weight_COMMON,Weight_AD\nCOIN,5,9,3,0\nPEANUT,2,2,1,0\nT_MEGA_HEAD_START,1,1,0,1\n");
			MysteryBoxDataManager.Instance.SetData(ITEM_PREDEFINED_ID.T_RANDOM_BOX, rows.All);
			var common = Enumerable.Range(0, 4000).Select(_ => MysteryBoxDataManager.Instance.PickReward(ITEM_PREDEFINED_ID.T_RANDOM_BOX, 0)).ToList();
			Assert.InRange(common.Count(r => r.ItemID == ITEM_PREDEFINED_ID.COIN), 2800, 3200);
			Assert.All(common, r => Assert.True(r.ItemID == ITEM_PREDEFINED_ID.PEANUT ? r.ItemCount == 2 : r.ItemID == ITEM_PREDEFINED_ID.COIN && r.ItemCount >= 5 && r.ItemCount <= 9));
			// Column 1 selects the AD weights, where only the head start has any weight.
			Assert.Equal(ITEM_PREDEFINED_ID.T_MEGA_HEAD_START, MysteryBoxDataManager.Instance.PickReward(ITEM_PREDEFINED_ID.T_RANDOM_BOX, 1).ItemID);
		}

		[Fact]
		public void After_a_restart_a_pause_resumes_once_and_the_closed_scenes_screens_are_called_no_more()
		{
			BootToLobby();
			RestartToLobby();
			int resumed = 0;
			// The resume handler must run once after the restart, not once per scene loaded.
			tangent.tomrun.ui.game.GameUIManager.OnResumeRunning += () => resumed++;
			StartRun();
			Run("call Running.OnClick_Pause");
			Run("key Escape");
			Assert.True(RunUntil(() => !Shown(Live<Countdown>()), 120));
			Assert.Equal(1, resumed);
			// Reads non-public static event fields by reflection; none may still hold a handler
			// whose target is a destroyed Unity object.
			foreach (var (type, name) in new[] { (typeof(Countdown), "OnStartCountdown"), (typeof(Countdown), "OnFinishCountdown"), (typeof(WeeklyEventManager), "Event_OnObtainWeeklyEventItem") })
				Assert.DoesNotContain(((Delegate)type.GetField(name, System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null)).GetInvocationList(),
					handler => handler.Target is UnityEngine.Object o && !o);
		}
	}
}

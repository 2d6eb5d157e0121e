// Stand-in for UnityEngine.SocialPlatforms: the platform interfaces and the local platform, which signs in as
// StandIn.HostSettings.SignedIn says and records what the game reports and shows, for tests to read.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		void Authenticate(Action<bool> callback);
		bool authenticated { get; }
	}

	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress(string achievementID, double progress, Action<bool> callback);
		void ReportScore(long score, string board, Action<bool> callback);
		void ShowAchievementsUI();
		void ShowLeaderboardUI();
	}

	public class Local : ISocialPlatform
	{
		class User : ILocalUser
		{
			public bool authenticated { get; private set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = StandIn.HostSettings.SignedIn;
				if (callback != null) callback(authenticated);
			}
		}

		readonly User user = new User();
		public readonly List<KeyValuePair<string, double>> Progress = new List<KeyValuePair<string, double>>();
		public readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();
		public readonly List<string> ShownUI = new List<string>();  // "achievements" / "leaderboard"

		public ILocalUser localUser { get { return user; } }

		// Reports need a signed-in user, else the callback gets false.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (user.authenticated) Progress.Add(new KeyValuePair<string, double>(achievementID, progress));
			if (callback != null) callback(user.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated) Scores.Add(new KeyValuePair<string, long>(board, score));
			if (callback != null) callback(user.authenticated);
		}

		public void ShowAchievementsUI() { ShownUI.Add("achievements"); }
		public void ShowLeaderboardUI() { ShownUI.Add("leaderboard"); }
	}
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
	public class GameCenterPlatform
	{
		// Game Center's own banner; there is no Game Center here.
		public static void ShowDefaultAchievementCompletionBanner(bool value) { }
	}
}

// Stand-in for UnityEngine.SocialPlatforms: the platform interfaces and the local platform, which signs in as
// StandIn.HostSettings.SignedIn says.
using System;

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

		public ILocalUser localUser { get { return user; } }

		// Reports need a signed-in user, else the callback gets false.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (callback != null) callback(user.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (callback != null) callback(user.authenticated);
		}

		public void ShowAchievementsUI() { }
		public void ShowLeaderboardUI() { }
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

// Stand-in for Google Play Games (GooglePlayGames, .BasicApi, .BasicApi.SavedGame): sign-in answers StandIn.HostSettings.SignedIn; reports are recorded; saved games are files under Application.persistentDataPath/SavedGames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesPlatform : ISocialPlatform
	{
		internal static PlayGamesPlatform sInstance;

		private class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = StandIn.HostSettings.SignedIn;
				if (callback != null) callback(authenticated);
			}
		}

		private readonly LocalUser mLocalUser = new LocalUser();
		private readonly ISavedGameClient mSavedGameClient;

		public readonly List<KeyValuePair<string, double>> Progress = new List<KeyValuePair<string, double>>();
		public readonly List<KeyValuePair<string, long>> Scores = new List<KeyValuePair<string, long>>();
		public readonly List<string> ShownUI = new List<string>();  // "achievements" / "leaderboard"

		private PlayGamesPlatform()
		{
			mSavedGameClient = new LocalSavedGameClient(() => mLocalUser.authenticated);
		}

		public static bool DebugLogEnabled { get; set; }

		public static PlayGamesPlatform Instance
		{
			get { if (sInstance == null) sInstance = new PlayGamesPlatform(); return sInstance; }
		}

		/// <summary>
		/// The configuration is ignored, so saved games work here even without EnableSavedGames,
		/// which the real platform requires before its saved-game client can be used.
		/// </summary>
		public static void InitializeInstance(PlayGamesClientConfiguration configuration)
		{
			if (sInstance != null)
			{
				Debug.LogWarning("PlayGamesPlatform already initialized. Ignoring this call.");
				return;
			}
			sInstance = new PlayGamesPlatform();
		}

		public static PlayGamesPlatform Activate()
		{
			Social.Active = Instance;
			return Instance;
		}

		public ILocalUser localUser { get { return mLocalUser; } }

		public ISavedGameClient SavedGame { get { return mSavedGameClient; } }

		public void SignOut() { mLocalUser.authenticated = false; }

		// Reports need a signed-in user, else the callback gets false.
		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			if (mLocalUser.authenticated) Progress.Add(new KeyValuePair<string, double>(achievementID, progress));
			if (callback != null) callback(mLocalUser.authenticated);
		}

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (mLocalUser.authenticated) Scores.Add(new KeyValuePair<string, long>(board, score));
			if (callback != null) callback(mLocalUser.authenticated);
		}

		public void ShowAchievementsUI() { if (mLocalUser.authenticated) ShownUI.Add("achievements"); }
		public void ShowLeaderboardUI() { if (mLocalUser.authenticated) ShownUI.Add("leaderboard"); }

		// Callbacks answer at once. A name must be 1-100 of [a-zA-Z0-9-._~]; an open snapshot is closed by CommitUpdate.
		private class LocalSavedGameClient : ISavedGameClient
		{
			private class Metadata : ISavedGameMetadata
			{
				public bool IsOpen { get; set; }
				public string Filename { get; set; }
			}

			private readonly Func<bool> mSignedIn;

			public LocalSavedGameClient(Func<bool> signedIn) { mSignedIn = signedIn; }

			private static string PathOf(string filename)
			{
				return Path.Combine(Application.persistentDataPath, "SavedGames", filename);
			}

			public void OpenWithAutomaticConflictResolution(string filename, DataSource source,
				ConflictResolutionStrategy resolutionStrategy, Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				if (!mSignedIn()) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
				if (filename == null || !Regex.IsMatch(filename, @"^[a-zA-Z0-9\-._~]{1,100}$"))
				{
					callback(SavedGameRequestStatus.BadInputError, null);
					return;
				}
				string path = PathOf(filename);
				Directory.CreateDirectory(Path.GetDirectoryName(path));
				if (!File.Exists(path)) File.WriteAllBytes(path, new byte[0]);
				callback(SavedGameRequestStatus.Success, new Metadata { IsOpen = true, Filename = filename });
			}

			public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
			{
				if (!mSignedIn()) { completedCallback(SavedGameRequestStatus.AuthenticationError, null); return; }
				Metadata open = metadata as Metadata;
				if (open == null || !open.IsOpen) { completedCallback(SavedGameRequestStatus.BadInputError, null); return; }
				completedCallback(SavedGameRequestStatus.Success, File.ReadAllBytes(PathOf(open.Filename)));
			}

			/// <summary>
			/// The metadata update is ignored and the returned metadata holds only the file name,
			/// whereas the real client applies the description, playtime and cover image it
			/// carries.
			/// </summary>
			public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
				Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
			{
				if (!mSignedIn()) { callback(SavedGameRequestStatus.AuthenticationError, null); return; }
				Metadata open = metadata as Metadata;
				if (open == null || !open.IsOpen || updatedBinaryData == null) { callback(SavedGameRequestStatus.BadInputError, null); return; }
				File.WriteAllBytes(PathOf(open.Filename), updatedBinaryData);
				open.IsOpen = false;
				callback(SavedGameRequestStatus.Success, new Metadata { IsOpen = false, Filename = open.Filename });
			}
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public enum DataSource { ReadCacheOrNetwork }

	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public Builder EnableSavedGames() { return this; }
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames.BasicApi.SavedGame
{
	public enum ConflictResolutionStrategy { UseLongestPlaytime }

	public enum SavedGameRequestStatus { Success = 1, AuthenticationError = -3, BadInputError = -4 }

	public interface ISavedGameMetadata { }

	public struct SavedGameMetadataUpdate
	{
		public struct Builder
		{
			public SavedGameMetadataUpdate Build() { return new SavedGameMetadataUpdate(); }
		}
	}

	public interface ISavedGameClient
	{
		void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
		void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);
		void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
			Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
	}
}

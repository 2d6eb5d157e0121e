// Stand-in for UnityEngine's Application and its enums (engine not available here): answers come from host settings.
using System.IO;
using StandIn;

namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying => true;
		public static RuntimePlatform platform => HostSettings.Platform;
		public static SystemLanguage systemLanguage => HostSettings.Language;
		public static string identifier => HostSettings.Identifier;
		public static int targetFrameRate { get; set; } = -1;

		/// <summary>
		/// A carrier data connection is never reported.
		/// </summary>
		public static NetworkReachability internetReachability =>
			HostSettings.Internet ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

		public static string persistentDataPath
		{
			get
			{
				string path = HostSettings.DataPath ?? Path.Combine(Path.GetTempPath(), "TomRun-data");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		/// <summary>
		/// Only records the URL or the quit request on Engine; Unity opens the URL or ends the
		/// player.
		/// </summary>
		public static void OpenURL(string url) => Engine.OpenedUrls.Add(url);
		public static void Quit() => Engine.QuitRequested = true;
	}

	public enum RuntimePlatform
	{
		Android = 11,
		LinuxPlayer = 13
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2
	}

	public enum SystemLanguage
	{
		Afrikaans = 0, Arabic = 1, Basque = 2, Belarusian = 3, Bulgarian = 4, Catalan = 5, Chinese = 6, Czech = 7,
		Danish = 8, Dutch = 9, English = 10, Estonian = 11, Faroese = 12, Finnish = 13, French = 14, German = 15,
		Greek = 16, Hebrew = 17, Hungarian = 18, Icelandic = 19, Indonesian = 20, Italian = 21, Japanese = 22,
		Korean = 23, Latvian = 24, Lithuanian = 25, Norwegian = 26, Polish = 27, Portuguese = 28, Romanian = 29,
		Russian = 30, SerboCroatian = 31, Slovak = 32, Slovenian = 33, Spanish = 34, Swedish = 35, Thai = 36,
		Turkish = 37, Ukrainian = 38, Vietnamese = 39, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42
	}
}

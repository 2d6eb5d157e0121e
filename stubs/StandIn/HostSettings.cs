// Host API of the stand-ins: settings the host program or a test sets before running the game.
namespace StandIn
{
	public static class HostSettings
	{
		public static bool Internet;                                   // Application.internetReachability
		public static UnityEngine.SystemLanguage Language = UnityEngine.SystemLanguage.English;
		public static string CountryCode = "us";                       // a device's network country ISO
		public static string DeviceId = "a1b2c3d4e5f60718";            // android_id / SystemInfo.deviceUniqueIdentifier
		public static string ServerUrl;                                // local server every web request goes to; null = offline
		public static string DataPath;                                 // Application.persistentDataPath (null: a folder under temp)
		public static string ResourcesPath;                            // null: <AppContext.BaseDirectory>/Resources
		public static bool AdAvailable, AdRewarded;                    // GoogleMobileAds stand-in answers
		public static bool SignedIn;                                   // GooglePlayGames/Social sign-in answer
		public enum PermissionAnswer { Held, Granted, Refused }
		public static PermissionAnswer Permission;                     // Android permission: held already, else granted or refused when asked
		public static UnityEngine.RuntimePlatform Platform = UnityEngine.RuntimePlatform.LinuxPlayer;
		public static float FrameTime = 1f / 30f;                      // seconds per frame (unscaled)
		public static string Identifier = "com.velrovo.puppy";         // Application.identifier
	}
}

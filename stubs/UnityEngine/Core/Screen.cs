// Stand-in for UnityEngine's Screen and SystemInfo (engine not available here): a phone-sized portrait screen.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width => 720;
		public static int height => 1280;
		public static float dpi => 320f;
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier => StandIn.HostSettings.DeviceId;
	}
}

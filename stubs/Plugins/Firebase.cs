// Stand-in for Firebase Analytics (Firebase.Analytics): nothing is sent.
namespace Firebase.Analytics
{
	public static class FirebaseAnalytics
	{
		public static void LogEvent(string name) { }
	}
}

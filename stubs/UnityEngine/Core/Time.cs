// Stand-in for UnityEngine's Time (engine not available here): a fixed step per frame, no wall clock.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time;
		internal static int s_Frame;
		static float s_TimeScale = 1f;

		internal static void Reset()
		{
			s_Time = 0;
			s_Frame = 0;
			s_TimeScale = 1f;
			fixedDeltaTime = 0.02f;
		}

		internal static void Advance()
		{
			s_Frame++;
			s_Time += deltaTime;
		}

		public static float time => (float)s_Time;
		public static float deltaTime => StandIn.HostSettings.FrameTime * s_TimeScale;
		public static float unscaledDeltaTime => StandIn.HostSettings.FrameTime;
		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale
		{
			get => s_TimeScale;
			set => s_TimeScale = value < 0f ? 0f : value;
		}
	}
}

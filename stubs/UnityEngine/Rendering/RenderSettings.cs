// Stand-in for UnityEngine's RenderSettings (scene fog values, stored).
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}
}

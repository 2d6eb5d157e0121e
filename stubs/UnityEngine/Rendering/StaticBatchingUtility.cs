// Stand-in for UnityEngine's StaticBatchingUtility (draw-call batching: nothing to do without a renderer).
namespace UnityEngine
{
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot) { }
	}
}

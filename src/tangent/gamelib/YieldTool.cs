using UnityEngine;
using System.Collections;

namespace tangent.gamelib
{
	public static class YieldTool
	{
		/// <summary>
		/// Waits fSeconds (scaled time unless bIgnoreTimeScale), not counting while objPauseState
		/// (may be null) is paused.
		/// </summary>
		public static IEnumerator WaitForSecond(float fSeconds, bool bIgnoreTimeScale, INeedPauseState objPauseState)
		{
			float fElapsed = 0f;
			while (fElapsed < fSeconds)
			{
				if (objPauseState == null || !objPauseState.IsPause())
				{
					fElapsed += bIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
				}
				yield return null;
			}
		}
	}
}

using UnityEngine;
using System.Collections;

namespace tangent.gamelib
{
	public static class TweenTool
	{
		/// <summary>
		/// Moves the anchored position to vtTarget in fTime seconds (scaled time unless
		/// bIgnoreTimeScale), holding while objPauseState (may be null) is paused.
		/// </summary>
		public static IEnumerator UIPositionTween(RectTransform rtfmTarget, Vector2 vtTarget, float fTime, bool bIgnoreTimeScale, INeedPauseState objPauseState)
		{
			Vector2 vtStart = rtfmTarget.anchoredPosition;
			float fElapsed = 0f;
			while (fElapsed < fTime)
			{
				if (objPauseState == null || !objPauseState.IsPause())
				{
					fElapsed += bIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
					rtfmTarget.anchoredPosition = Vector2.Lerp(vtStart, vtTarget, fElapsed / fTime);
				}
				yield return null;
			}
			rtfmTarget.anchoredPosition = vtTarget;
		}
	}
}

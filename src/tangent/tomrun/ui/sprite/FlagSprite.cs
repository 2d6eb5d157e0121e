/*
 * Singleton holding flag sprites that is kept across scene loads; GetFlag returns the first sprite
 * whose name equals the code, or null.
 */
using UnityEngine;
using tangent.gamelib.debug;
using tangent.tomrun.ui;

namespace tangent.tomrun.ui.sprite
{
	public class FlagSprite : MonoBehaviour
	{
		public static FlagSprite Instance = null;

		public Sprite[] i_asprFlag;

		void Awake()
		{
			// A later copy leaves the first Instance in place.
			if (Instance == null)
			{
				Instance = this;
				DontDestroyOnLoad(this);
			}
		}

		public Sprite GetFlag(string strCode)
		{
			foreach (Sprite sprite in i_asprFlag)
			{
				if (sprite.name == strCode)
				{
					return sprite;
				}
			}
			return null;
		}
	}
}

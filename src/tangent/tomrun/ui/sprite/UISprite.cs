/*
 * Singleton lookup of sub-achievement icons by index; the first instance wins.
 */
using UnityEngine;
using tangent.gamelib.debug;
using tangent.tomrun.ui;


namespace tangent.tomrun.ui.sprite
{
	public class UISprite : MonoBehaviour
	{
		public static UISprite Instance = null;

		public Sprite[] i_asprSubAchievement;

		void Awake()
		{
			if (Instance == null)
			{
				Instance = this;
			}
		}

		/**
		 *	@brief	서브 업적 아이콘 얻기
		 */
		public Sprite GetSubAchievement(int _index)
		{
			// Indexes at or past the array length give null, for example index 5 in a five-sprite
			// array.
			if( _index < i_asprSubAchievement.Length)
			{
				return i_asprSubAchievement[_index];
			}
			else
			{
				return null;
			}
		}
	}
}

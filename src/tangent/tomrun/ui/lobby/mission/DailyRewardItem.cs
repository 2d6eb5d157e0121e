/*
 * Fills one day cell of the daily mission reward strip: the localized day label, the reward item's
 * icon and count, a highlight when the cell is the current day, and a check mark when bSuccess is
 * true.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.gamelib.ui.animation;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using tangent.tomrun.constant;
using tangent.tomrun.item;
using tangent.tomrun.dialog;
using tangent.tomrun.message;
using tangent.tomrun.message.out_game;
using tangent.tomrun.server;
using tangent.tomrun.server.game;


namespace tangent.tomrun.ui.lobby.mission
{
	public class DailyRewardItem : MonoBehaviour
	{
		public Image		i_imgBackground		;
		public Text			i_txtDay			;
		public Image		i_imgPaymentType	;
		public Text			i_txtCoinCount		;

		public GameObject	i_objCheckMark		;

		private static Color32	COLOR_BACKGROUND_OTHER	= new Color32 ( 45, 170, 206, 255 );
		private static Color32	COLOR_BACKGROUND_TODAY	= new Color32 ( 162, 210, 77, 255 );
		private static Color32	COLOR_DAY_OTHER		= new Color32 ( 255, 255, 255, 100 );
		private static Color32	COLOR_DAY_TODAY		= Color.white;

		public void SetData(int nDay, DailyMissionRewardData objReward, int nCurrentDayCount, bool bSuccess )
		{
			// Days beyond GameConstant.MAX_DAILY_MISSION_DAY_COUNT leave the cell untouched.
			if ( nDay > GameConstant.MAX_DAILY_MISSION_DAY_COUNT )
			{
				return;
			}

			bool isToday = (nDay == nCurrentDayCount);

			string day = LocalizationManager.Instance.GetPhrase(@"UI", @"QUEST_DAY").Text;
			// The QUEST_DAY phrase is used as a format string, with the day number as its only
			// argument.
			i_txtDay.text = string.Format(day, nDay.ToString());

			// RewardItemID must be the name of an ITEM_PREDEFINED_ID member, or Enum.Parse throws.
			ITEM_PREDEFINED_ID eItemID = ( ITEM_PREDEFINED_ID ) System.Enum.Parse ( typeof(ITEM_PREDEFINED_ID), objReward.RewardItemID );

			i_imgPaymentType.sprite = ItemDataManager.Instance.GetById ( eItemID ).IconSprite;
			// For example, a reward count of 50 shows as "x50".
			i_txtCoinCount.text = "x" + objReward.RewardItemCount.ToString();

			i_imgBackground.color = isToday ? COLOR_BACKGROUND_TODAY : COLOR_BACKGROUND_OTHER;
			i_txtDay.color = isToday ? COLOR_DAY_TODAY : COLOR_DAY_OTHER;

			i_objCheckMark.SetActive ( bSuccess );
		}
	}
}

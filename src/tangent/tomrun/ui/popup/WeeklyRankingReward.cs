/*
 * Top banner for a weekly ranking reward, showing the rank, the reward item icon and the count.
 * CreateTopNotificationData captures the three values in a private data object for
 * TopNotificationManager's queue. When its turn comes, that object's SetData writes them into this
 * shared component and returns it for animating, so several queued rewards can reuse one banner.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.gamelib.localization;

using tangent.tomrun.item;
using tangent.tomrun.data;
using tangent.tomrun.localization;

namespace tangent.tomrun.ui.popup
{
	public class WeeklyRankingReward : TopNotification
	{
		public Text i_txtRank;
		public Image i_imgIcon;
		public Text i_txtCount;

		public TopNotificationData CreateTopNotificationData(int nRank, int nRewardItemID, int nRewardItemCount)
		{
			return new TopNotificationData_WeeklyRankingReward(this, nRank, nRewardItemID, nRewardItemCount);
		}

		public void SetData(int nRank, int nRewardItemID, int nRewardItemCount)
		{
			i_txtRank.text = nRank.ToString();
			// The icon is looked up in the item table by ID; the count is shown as given.
			i_imgIcon.sprite = ItemDataManager.Instance.GetById(nRewardItemID).IconSprite;
			i_txtCount.text = nRewardItemCount.ToString();
		}

		private class TopNotificationData_WeeklyRankingReward : TopNotificationData
		{
			private WeeklyRankingReward m_objNotificationPopup;
			private int m_nRank;
			private int m_nRewardItemID;
			private int m_nRewardItemCount;

			public TopNotificationData_WeeklyRankingReward(WeeklyRankingReward objNotificationPopup, int nRank, int nRewardItemID, int nRewardItemCount)
			{
				m_objNotificationPopup = objNotificationPopup;
				m_nRank = nRank;
				m_nRewardItemID = nRewardItemID;
				m_nRewardItemCount = nRewardItemCount;
			}

			public override TopNotification SetData()
			{
				m_objNotificationPopup.SetData(m_nRank, m_nRewardItemID, m_nRewardItemCount);
				return m_objNotificationPopup;
			}
		}
	}
}

using System;
using UnityEngine;
using UnityEngine.UI;

using tangent.tomrun.data;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.popup
{
	/// <summary>
	/// Shows the reward of a watched ad (the caller has already added it) until tapped.
	/// </summary>
	public class ADRewardPopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		// UI
		public Image i_imgRewardIcon;
		public Text i_txtRewardCount;

		// Data
		private Action m_fnOnClose = null;
		private bool m_bOpened = false;

		void Awake()
		{
			if ( ! m_bOpened )
			{
				gameObject.SetActive(false);
			}
		}

		public void Open(ITEM_PREDEFINED_ID eItemID, long lCount, Action fnOnClose = null)
		{
			m_fnOnClose = fnOnClose;

			m_bOpened = true;
			gameObject.SetActive(true);
			BackButtonHandler.Instance.Push(this, false);

			i_imgRewardIcon.sprite = ItemDataManager.Instance.GetById(eItemID).IconSprite;
			i_txtRewardCount.text = string.Format("x{0}", lCount);
		}

		void Close()
		{
			m_bOpened = false;
			BackButtonHandler.Instance.Pop(this);

			gameObject.SetActive(false);

			if (m_fnOnClose != null)
			{
				Action fnOnClose = m_fnOnClose;
				m_fnOnClose = null;
				fnOnClose();
			}
		}

		public void OnClick_BackButton()
		{
			OnClick_Tap();
		}

		/// <summary>
		/// for button send click event
		/// </summary>
		public void OnClick_Tap()
		{
			Close();
		}
	}
}

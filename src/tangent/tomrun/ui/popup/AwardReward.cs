/*
 * Award popup that shows a localized title, the award name and tier, and the reward item's icon
 * and count, then closes on tap, on the back button or after five seconds. Open stores an optional
 * close callback, shows the popup and pushes it onto BackButtonHandler before filling the UI.
 * Close pops, hides, then runs the callback once and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.gamelib.localization;

using tangent.tomrun.data;
using tangent.tomrun.ui.effect.ingame;

namespace tangent.tomrun.ui.popup
{
	public class AwardReward : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
	{
		public delegate void ONCLOSE();
		
		// UI
		public Text	i_txtAwardTitle;
		public Text i_txtAwardName, i_txtAwardType;
		public Image i_imgRewardIcon;
		public Text i_txtRewardCount;
		public Text i_txtOK;

		// Data
		private ONCLOSE				m_fnOnClose						= null;
		private bool				m_bOpened						= false;

		private GameObject			m_characterModel				= null;

		void Awake()
		{
			// Awake can run inside Open's SetActive(true), after m_bOpened is set, so the popup
			// only hides itself when it was not opened.
			if ( ! m_bOpened )
			{
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Awards 팝업창을 Open 하면서 해당 Award에 대한 정보를 추가함
		/// </summary>
		public void Open( string strAwardName, int nAwardType, int nRewardItemID, int nRewardCount, ONCLOSE fnOnClose = null )
		{
			m_fnOnClose = fnOnClose;

			m_bOpened = true;
			gameObject.SetActive(true);
			BackButtonHandler.Instance.Push ( this, false );

			Init(strAwardName, nAwardType, nRewardItemID, nRewardCount);
		}

		void Close()
		{
			m_bOpened = false;
			BackButtonHandler.Instance.Pop(this);

			gameObject.SetActive(false);

			if(m_fnOnClose != null)
			{
				m_fnOnClose();

				// Clearing the callback means a later Close without a new Open will not call it
				// again.
				m_fnOnClose = null;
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

		void Init(string strAwardName, int nAwardType, int nRewardItemID, int nRewardCount)
		{
			// award title 설정
			i_txtAwardTitle.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_TITLE").Text;

			// award name 설정
			i_txtAwardName.text = strAwardName;

			// award type 설정
			switch ( nAwardType )
			{
				// Values other than BRONZE, SILVER and GOLD leave the tier text as it was.
				case (int)AwardData.DATA_TYPE.BRONZE:
					i_txtAwardType.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_BRONZE").Text;
					break;
				case (int)AwardData.DATA_TYPE.SILVER:
					i_txtAwardType.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_SILVER").Text;
					break;
				case (int)AwardData.DATA_TYPE.GOLD:
					i_txtAwardType.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_GOLD").Text;
					break;
			}

			// Reward
			i_imgRewardIcon.sprite = ItemDataManager.Instance.GetById( nRewardItemID ).IconSprite;
			i_txtRewardCount.text = string.Format("x {0}", nRewardCount);

			i_txtOK.text = LocalizationManager.Instance.GetPhrase("UI", "EXIT_OK").Text;

			// 5초후 자동으로 꺼짐
			StartCoroutine(Play_Wait());
		}

		#region Animation
		IEnumerator Play_Wait()
		{
			// Deactivating the object in an earlier Close stops this coroutine, so it does not
			// close the popup again later.
			yield return new WaitForSeconds(5.0f);

			Close();
		}
		#endregion
	}
}

/*
 * Fills one earn-coin offer row from an EarnCoinData. A click claims the offer through
 * EarnCoinManager, removes the row and opens the offer's URI.
 */
using UnityEngine;
using UnityEngine.UI ;

using tangent.tomrun.data ;
using tangent.tomrun.item ;

namespace tangent.tomrun.ui.lobby.store {
	public class EarnCoinItem : MonoBehaviour {
		public Image i_imgItemIcon ;
		public Text i_txtTitle ;
		public Text i_txtDescription ;
		public Image i_imgRewardIcon ;
		public Text i_txtRewardCount ;

		private EarnCoinData m_objData ;

		public void SetData(EarnCoinData objData) {
			m_objData = objData ;
			
			// RewardItemID holds an enum member name as a string; Enum.Parse throws if it names no
			// ITEM_PREDEFINED_ID member.
			ITEM_PREDEFINED_ID ePaymentType = (ITEM_PREDEFINED_ID)System.Enum.Parse( typeof(ITEM_PREDEFINED_ID), objData.RewardItemID) ;

			i_imgItemIcon.sprite = Resources.Load<Sprite>("Sprite/StoreProductIcon/" + objData.ItemIconID) ;
			i_txtTitle.text = objData.Title ;
			i_txtDescription.text = objData.Description ;
			i_imgRewardIcon.sprite = ItemDataManager.Instance.GetById(ePaymentType).IconSprite ;
			i_txtRewardCount.text = objData.RewardItemCount.ToString() ;
		}

		public void OnClick() {
			EarnCoinManager.Instance.Get(m_objData) ;
			// Unity delays the destruction until the end of the frame, and m_objData is a field of
			// this object, so it can still be read on the next line.
			Destroy(gameObject) ;

			Application.OpenURL(m_objData.URI) ;
		}
	}
}

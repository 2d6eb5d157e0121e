/*
 * Store row for skipping one sub-mission. SetData derives the row's item from the mission's index
 * and fills in the name, the mission text, the payment icon and the price. A click asks
 * MissionManager to skip the mission and opens the not-enough-asset popup when the currency runs
 * short.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.tomrun.data ;
using tangent.tomrun.item ;
using tangent.tomrun.resource ;
using tangent.tomrun.ui.popup ;

namespace tangent.tomrun.ui.lobby.store {
	public class SkipSubMissionProductItem : MonoBehaviour {
		public Image i_imgIcon ;
		public Text i_txtName ;
		public Text i_txtState ;
		public Image i_imgPaymentIcon ;
		public Text i_txtPrice ;

		private Mission m_objSubMission ;

		public void SetData(Mission objSubMission) {
			m_objSubMission = objSubMission ;

			// Skip items are numbered from SKIP_ONE_STAGE by mission index, so the mission at
			// index 2 uses SKIP_ONE_STAGE + 2.
			int nItemID = (int)ITEM_PREDEFINED_ID.SKIP_ONE_STAGE + objSubMission.Index;

			string strName = ItemDataManager.Instance.GetById(nItemID).DisplayString ;
			string strState = objSubMission.DisplayString ;
			int nPaymentType = (int)objSubMission.eSkipType ;
			int nPrice = objSubMission.SkipPrice ;

			SetData(nItemID, strName, strState, nPaymentType, nPrice) ;
		}

		private void SetData(int nItemID, string strName, string strState, int nPaymentType, int nPrice) {
			i_imgIcon.sprite = ResourceManager.Instance.GetIcon(nItemID) ;
			i_txtName.text = strName ;
			i_txtState.text = strState ;
			// The payment icon uses the skip type's numeric value as an item ID.
			i_imgPaymentIcon.sprite = ResourceManager.Instance.GetIcon(nPaymentType) ;
			i_txtPrice.text = nPrice.ToString();
		}

		public void OnClick_Purchase() {
			Debug.LogWarning("SkipSubMissionProductItem::OnClick_Purchase()") ;

			// SkipMission returns its result straight away, so no billing popup is used. Results
			// other than the ones handled here are ignored.
			BUY_RESULT_TYPE eResultType = MissionManager.Instance.SkipMission(m_objSubMission, null) ;
			switch ( eResultType ) {
			case BUY_RESULT_TYPE.SUCCESS:
				Debug.LogWarning("Success to purchase") ;
				break ;

			case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN:
			case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY:
				Debug.LogWarning("Not enough coins") ;
				// Both shortage results open the same popup with the skip currency and the skip
				// price.
				PopupManager.Instance.i_objNotEnoughAsset.Open((ITEM_PREDEFINED_ID)m_objSubMission.eSkipType, m_objSubMission.SkipPrice, null) ;
				break;
			}
		}
	}
}

/*
 * Store tab that lists event products and then regular game-cash products in one holder. Each open
 * first completes any successful in-app purchase recorded in SharedData. It then subscribes
 * SetData to the static OnResetData delegate and builds the list only on the first open. Close
 * unsubscribes, so invoking OnResetData rebuilds the list only while the tab is open.
 */
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.ui.popup;
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;
using tangent.gamelib.localization ;

namespace tangent.tomrun.ui.lobby.store
{
	public class TabAsset : TabWindow
	{
		public Text i_txtTitle ;
		public Transform i_tfmItemHolder;
		public EventProductList i_objEventProductList;
		public RegularProductList i_objRegularProductList;
		public GameObject i_objRefund ;

		public delegate void ON_RESET_DATA() ;
		public static ON_RESET_DATA OnResetData ;

		bool m_bInit ;

		void Awake()
		{
			m_bInit = false ;

			i_txtTitle.text = LocalizationManager.Instance.GetPhrase( "UI",  "STORE_TITLE" ).Text;

			// The refund object is shown only when the localization language string equals the
			// Korean SystemLanguage name.
			if ( string.Compare( LocalizationManager.Instance.Language, SystemLanguage.Korean.ToString() ) == 0 )
			{
				i_objRefund.SetActive(true) ;
			}
			else
			{
				i_objRefund.SetActive(false) ;
			}
		}

		protected override void OnOpen()
		{
			if (SharedData.Instance.GetInAppPurchaseState() == SharedData.InAppPurchaseState.PurchaseSuccess )
			{
				// 인앱 결제 요청이 된 상품으로 인벤토리에 추가.
				ProductDataManager.Instance.AddProductToInventory(ProductDataManager.Instance.GetById(SharedData.Instance.GetInAppPurchaseId()));

				// Marks the purchase as saved so that later opens skip this branch. The string
				// packs -1 and the SaveSuccess value, separated by a semicolon.
				SharedData.Instance.inAppPurchaseState = string.Format("{0};{1}", -1, (int)SharedData.InAppPurchaseState.SaveSuccess);

				ConfirmPopup.Instance.Open(string.Empty, LocalizationManager.Instance.GetPhrase("UI",  "NOTIGY_INAPP_PURCHASE_SUCCESS").Text, null, ConfirmPopup.BUTTON_TYPE.OK, false, false);
			}

			OnResetData += SetData ;
			if ( !m_bInit )
			{
				SetData() ;
				m_bInit = true ;
			}
		}


		public override void Close()
		{
			base.Close();

			OnResetData -= SetData ;
		}


		public void SetData()
		{
			// Existing rows are removed first so that a reset does not duplicate them.
			GameObjectTool.RemoveAllChild(i_tfmItemHolder);

			CreateEventProductList();
			CreateRegularProductList();
		}

		private void CreateEventProductList()
		{
			i_objEventProductList.SetData(i_tfmItemHolder);
		}

		private void CreateRegularProductList()
		{
			// 일반 상품
			string strRegularStoreTitle = LocalizationManager.Instance.GetPhrase("UI", "SHOP_SUBTITLE_STORE").Text;

			i_objRegularProductList.SetData(i_tfmItemHolder, ITEM_CATEGORY_TYPE.GAME_CASH, strRegularStoreTitle);
		}
	}
}

/*
 * Store row for an upgrade product. It shows the icon, name and price, plus a gauge with one
 * active segment per upgrade already owned, and swaps the price and purchase button for a full
 * label at the maximum count. A successful purchase moves the row to the next product from
 * ProductDataManager.GetSuccessional and redraws it.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib;

using tangent.tomrun.resource;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.constant;

namespace tangent.tomrun.ui.lobby.store
{
	public class UpgradeProductItem : ProductItem, IRegularProductItem
	{
		public Image			i_imgIcon					;
		public Text				i_txtName					;
		public Transform		i_tfmGageHolder				;
		public Button			i_btnPurchase				;
		public Text				i_txtFull					;

		public void SetData(ProductData objData)
		{
			m_objProductData = objData;

			// An item that is missing from Inventory counts as zero upgrades.
			long lUpgradeCount = 0;
			Item objItem = Inventory.Instance.GetItem ( objData.ItemData.ID );
			if ( objItem != null  )
			{
				lUpgradeCount = objItem.Count;
			}

			SetData( objData.ItemData.ID, objData.ItemData.DisplayString, lUpgradeCount, objData.DisplayString );

			if ( lUpgradeCount == GameConstant.MAX_UPGRADE_COUNT )
			{
				SetFullUpgrade();
			}
			else
			{
				i_txtFull.gameObject.SetActive(false);
			}
		}

		private void SetData(int nItemID, string strName, long lUpgradeCount, string strDescription )
		{
			i_imgIcon.sprite		= ResourceManager.Instance.GetIcon ( nItemID );
			i_txtName.text			= strName;

			SetPrice();

			GameObjectTool.DisableAllChild ( i_tfmGageHolder );

			// After all segments are disabled, each pass activates the child returned by
			// FindFirstSelfInactiveChild, and does nothing when that is null. For example, a count
			// of 3 makes three passes.
			for ( ; lUpgradeCount > 0 ; --lUpgradeCount )
			{
				GameObject objGage = GameObjectTool.FindFirstSelfInactiveChild ( i_tfmGageHolder );
				if ( objGage != null )
				{
					objGage.SetActive ( true );
				}
			}
		}

		void SetFullUpgrade()
		{
			Debug.LogWarning ( "Upgrade 더 이상 못할 경우, Button Disable 하고, 나머지 UI도 바꿔줘야 함" );

			i_txtPrice.gameObject.SetActive(false);
			i_btnPurchase.gameObject.SetActive(false);
			i_txtFull.gameObject.SetActive(true);
		}

		public override void OnClick_Purchase()
		{
			Purchase( OnPurchaseResult );
		}

		public void OnPurchaseResult(BUY_RESULT_TYPE eResultType)
		{
			// The billing overlay is closed before the result is handled, whether or not the
			// purchase succeeded.
			popup.PopupManager.Instance.i_objConnectBilling.Close();

			if ( eResultType == BUY_RESULT_TYPE.SUCCESS )
			{
				ProductData objData = ProductDataManager.Instance.GetSuccessional ( m_objProductData );
				SetData ( objData );
			}

			OnResult_Buy ( eResultType );
		}
	}
}

/*
 * Store row for a bundle product. The icon is loaded from Resources by product ID. The value line
 * shows the total count with group separators followed by the item name, so 1000 plus a bonus of
 * 200 shows 1,200.
 */
using tangent.tomrun.data;
using tangent.gamelib.localization;
using tangent.tomrun.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.lobby.store
{
	public class StoreProductItem : ProductItem , IRegularProductItem
	{
		public Image i_imgIcon;
		public Text i_txtName;
		public Text i_txtValue;

		public void SetData(ProductData objData)
		{
			m_objProductData = objData;
			string strAmount = string.Format("{0:N0} {1}", objData.Count + objData.BonusCount, objData.ItemData.DisplayString );
			SetData(objData.ID, objData.DisplayString, strAmount);
		}

		private void SetData(int nProductID, string strName, string strValue)
		{
			i_imgIcon.sprite = Resources.Load<Sprite>("Sprite/StoreProductIcon/" + nProductID.ToString());
			i_txtName.text = strName;
			i_txtValue.text = strValue;
			SetPrice();
		}
	}
}

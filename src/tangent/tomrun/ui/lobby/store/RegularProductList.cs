/*
 * Fills a holder with one row per product of a given category. SetData stores the holder and the
 * category; then the source prefab is cloned once for each ProductData, and the clone's
 * IRegularProductItem receives that data.
 */
using tangent.gamelib;
using tangent.tomrun.data;
using tangent.tomrun.item;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.lobby.store
{
    public class RegularProductList : MonoBehaviour
    {
        public GameObject i_objSource_ProductItem;

        protected Transform m_tfmHolder;
        protected ITEM_CATEGORY_TYPE m_eType;

        public void SetData(Transform tfmHolder, ITEM_CATEGORY_TYPE eType, string strTitle)
        {
            m_tfmHolder = tfmHolder;
            m_eType = eType;

            SetItemList();
        }

        private void SetItemList()
        {
            ProductData[] aProductData = ProductDataManager.Instance.GetList(m_eType);

            foreach (ProductData productData in aProductData)
            {
                GameObject item = AddItem();
                // GetComponent with an interface type finds whichever component implements it, so
                // the prefab can carry a SingleUseProductItem or a StoreProductItem.
                item.GetComponent<IRegularProductItem>().SetData(productData);
            }
        }

        /// <summary>
        /// 상품을 UI에 추가한다.
        /// </summary>
        /// <returns>GameObject instance</returns>
        public GameObject AddItem()
        {
            return GameObjectTool.CreateAndAttach(i_objSource_ProductItem, m_tfmHolder, true);
        }
    }
}

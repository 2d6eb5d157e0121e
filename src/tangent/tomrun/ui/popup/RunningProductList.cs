/*
 * Fills a given holder with one product entry per running product from ProductDataManager. SetData
 * stores the holder and builds the list. Each entry is made from i_objSource_ProductItem under the
 * holder and receives its product through its IRegularProductItem component. The holder is not
 * cleared here; RunningStore clears it before calling SetData.
 */
using UnityEngine;
using tangent.tomrun.ui.lobby.store;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.gamelib;


namespace tangent.tomrun.ui.popup
{
    public class RunningProductList : MonoBehaviour
    {
        public GameObject i_objSource_ProductItem;
        protected Transform m_tfmHolder;

        public void SetData(Transform tfmHolder)
        {
            m_tfmHolder = tfmHolder;

            SetItemList();
        }

        private void SetItemList()
        {
            ProductData[] productDataList = ProductDataManager.Instance.GetRunningProductList();

            foreach (ProductData objData in productDataList)
            {
                GameObject objProductItem = AddItem();

                // The source object must carry a component implementing IRegularProductItem, or
                // the SetData call on the next line has nothing to call.
                IRegularProductItem objRegularProductItem = objProductItem.GetComponent<IRegularProductItem>();
                objRegularProductItem.SetData(objData);
            }
        }

        /// <summary>
        /// Uses m_tfmHolder, so SetData must have run first.
        /// </summary>
        public GameObject AddItem()
        {
            GameObject objProductItem = GameObjectTool.CreateAndAttach(i_objSource_ProductItem, m_tfmHolder);
            return objProductItem;
        }
    }
}

/*
 * Builds on ProductItem to offer the cheapest store pack that covers a currency shortfall. Open
 * subtracts the player's inventory count from the price. It then picks the smallest GAME_CASH
 * product of that currency whose amount plus bonus exceeds the shortfall, and fills icon, title
 * and description from it. The chosen product goes into the inherited m_objProductData field
 * before Buy calls the inherited OnClick_Purchase. Close pops the back-button entry, hides the
 * popup and reports CANCEL or OK to the callback. If no product qualifies, the popup closes itself
 * with CANCEL while Open is still running.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.ui.lobby.store;
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.gamelib.localization;


namespace tangent.tomrun.ui.popup
{
    public class NotEnoughAsset : ProductItem, BackButtonHandler.IBackButtonReceiver
    {
        #region Define
        public enum RESULT
        {
            CANCEL,
            OK,
            MAX
        }

        public delegate void ON_CLOSE_POPUP(RESULT eResult);
        #endregion Define

        #region editor
        public Image i_imgIcon;
        public Text i_txtTitle;
        public Text i_txtDescription;
        #endregion editor

        private bool m_bOpened;
        private ON_CLOSE_POPUP m_fnOnClosePopup;

        #region Properties
        public bool bOpened
        {
            get { return m_bOpened; }
        }
        #endregion

        void Awake()
        {
            if (!m_bOpened)
                this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Forwards the product's payment currency and price; only those two values are used.
        /// </summary>
        public void Open(ProductData objProductData, ON_CLOSE_POPUP fnOnClosePopup = null)
        {
            Open(objProductData.PaymentType, objProductData.Price, fnOnClosePopup);
        }

        public void Open(ITEM_PREDEFINED_ID ePaymentType, long lPrice, ON_CLOSE_POPUP fnOnClosePopup = null)
        {
            BackButtonHandler.Instance.Push(this);
            m_bOpened = true;
            this.gameObject.SetActive(true);
            m_fnOnClosePopup = fnOnClosePopup;

            Init(ePaymentType, lPrice);
        }

        public void Close(RESULT result)
        {
            BackButtonHandler.Instance.Pop(this);
            CloseForce();

            // The callback is kept after firing and is only replaced by the next Open.
            if (m_fnOnClosePopup != null)
                m_fnOnClosePopup(result);
        }

        public void CloseForce()
        {
            m_bOpened = false;
            this.gameObject.SetActive(false);
        }

        #region backbutton
        public void OnClick_BackButton()
        {
            Close(RESULT.CANCEL);
        }
        #endregion backbutton

        #region button
        public void OnClick_Close()
        {
            Close(RESULT.CANCEL);
        }

        public void OnClick_Buy()
        {
            // The callback receives OK before the purchase is started from the stored product.
            Close(RESULT.OK);
            OnClick_Purchase();
        }
        #endregion button

        private void Init(ITEM_PREDEFINED_ID ePaymentType, long lPrice)
        {
            long lHaveItemCount = Inventory.Instance.GetItemCount(ePaymentType);

            // Example: price 500 with 320 held gives 180 needed. If the player already holds
            // enough, the value is zero or negative and any pack of that currency qualifies.
            long lNeedItemCount = lPrice - lHaveItemCount;

            ProductData objProductData = GetAssetProduct((int)ePaymentType, lNeedItemCount);

            if(objProductData == null)
            {
                // Closing here runs the callback with CANCEL before Open returns.
                Close(RESULT.CANCEL);
                return;
            }

            int nGetItemCount = objProductData.Count + objProductData.BonusCount;
            // Cash products show their CashPrice string; products paid in an item show the numeric
            // Price.
            string strPrice = objProductData.PaymentType == ITEM_PREDEFINED_ID.CASH ? objProductData.CashPrice : objProductData.Price.ToString();

            i_imgIcon.sprite = ItemDataManager.Instance.GetById(ePaymentType).IconSprite;
            string strTitle = string.Empty;
            string strDescription = string.Empty;

            // Only COIN and PEANUT get text; any other currency leaves title and description
            // empty. PEANUT uses the DIA phrase keys.
            switch (ePaymentType)
            {
                case ITEM_PREDEFINED_ID.COIN:
                    strTitle = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NOT_ENOUGH_ASSET_TITLE_COIN").Text;
                    // Format arguments: {0} is the shortfall, {1} the pack amount with bonus, {2}
                    // the price text.
                    strDescription = string.Format(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NOT_ENOUGH_ASSET_CONTENT_COIN").Text, lNeedItemCount, nGetItemCount, strPrice);
                    break;
                case ITEM_PREDEFINED_ID.PEANUT:
                    strTitle = LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NOT_ENOUGH_ASSET_TITLE_DIA").Text;
                    strDescription = string.Format(LocalizationManager.Instance.GetPhrase("UI", "NOTIFY_NOT_ENOUGH_ASSET_CONTENT_DIA").Text, lNeedItemCount, nGetItemCount, strPrice);
                    break;
            }

            i_txtTitle.text = strTitle;
            i_txtDescription.text = strDescription;
            m_objProductData = objProductData;
        }

        /// <summary>
        /// Example: need 180 with packs of 100+0, 200+20 and 500+50 gives 220. The 100 pack fails
        /// the strict greater-than, so a pack of exactly 180 would also be skipped. 550 loses to
        /// 220. Equal totals keep the earlier pack because the comparison is strict. Returns null
        /// when nothing matches.
        /// </summary>
        private ProductData GetAssetProduct(int nNeedItemID, long lNeedItemCount)
        {
            ProductData objMinProductData = null;
            ProductData[] productDataList = ProductDataManager.Instance.GetList(ITEM_CATEGORY_TYPE.GAME_CASH);

            foreach (ProductData objData in productDataList)
            {
                // 구매 가능한 아이템 수량
                long lProductItemCount = objData.Count + objData.BonusCount;

                // 아이템 ID가 동일하면서 구입하려는 수량보다 구매가능한 아이템 수량이 높으면
                if (objData.ItemData.ID == nNeedItemID && lProductItemCount > lNeedItemCount)
                {
                    if (objMinProductData == null || (objMinProductData.Count + objMinProductData.BonusCount) > lProductItemCount)
                    {
                        objMinProductData = objData;
                    }
                }
            }

            return objMinProductData;
        }

    }
}

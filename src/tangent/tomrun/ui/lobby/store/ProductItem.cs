/*
 * Base class for store product rows. It shows the price with a currency icon and starts a purchase
 * through ProductDataManager while the billing popup is open. OnResult_Buy handles the result:
 * success calls SetPurchasable, which subclasses override, and a shortage of coins or keys opens
 * the not-enough-asset popup. OnEnable runs SetPurchasable again once data has been set.
 */
using tangent.tomrun.data;
using tangent.tomrun.item;
using tangent.tomrun.resource;
using tangent.tomrun.ui.popup;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.lobby.store
{
    public class ProductItem : MonoBehaviour
    {
        public Image i_imgCurrencyIcon;
        public Text i_txtPrice;

        protected ProductData m_objProductData;

        void OnEnable()
        {
            // The check skips any enable that happens before data has been assigned.
            if (m_objProductData != null)
            {
                SetPurchasable();
            }
        }

        protected void SetPrice()
        {
            // Cash products show a ready-made price string with no icon. Other payment types show
            // the currency icon, looked up by the payment type's item ID, together with the
            // numeric price.
            if (m_objProductData.PaymentType == ITEM_PREDEFINED_ID.CASH)
            {
                i_imgCurrencyIcon.enabled = false;
                i_txtPrice.text = m_objProductData.CashPrice;
            }
            else
            {
                i_imgCurrencyIcon.sprite = ResourceManager.Instance.GetIcon((int)m_objProductData.PaymentType);
                i_txtPrice.text = m_objProductData.Price.ToString();
            }
        }

        public virtual void OnClick_Purchase()
        {
            Purchase(OnResult_Buy);
        }

        public void Purchase(System.Action<BUY_RESULT_TYPE> fnOnBuyResult)
        {
            // OnResult_Buy closes this popup at its start, whatever the result.
            PopupManager.Instance.i_objConnectBilling.Open();

            ProductDataManager.Instance.Buy(m_objProductData, fnOnBuyResult);
        }

        public void OnResult_Buy(BUY_RESULT_TYPE eResultType)
        {
            PopupManager.Instance.i_objConnectBilling.Close();
            switch (eResultType)
            {
                case BUY_RESULT_TYPE.SUCCESS:
                    Debug.LogWarning("Success to purchase");

                    OnSuccess_Purchase();
                    break;
                // Coin and key shortages both open the same popup, which is given the product
                // data.
                case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN:
                    Debug.LogWarning("Not enough coins");

					PopupManager.Instance.i_objNotEnoughAsset.Open(m_objProductData, null);
                    break;
                case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY:
                    Debug.LogWarning("Not enough keys");

					PopupManager.Instance.i_objNotEnoughAsset.Open(m_objProductData, null);
                    break;
                case BUY_RESULT_TYPE.FAIL_BILLING_PROCESS_FAIL:
                    Debug.LogWarning("Fail billing process");
                    break;
                case BUY_RESULT_TYPE.FAIL_BILLING_CANCELED:
                    Debug.LogWarning("Cancel billing");
                    break;
                case BUY_RESULT_TYPE.WAIT_CALLBACK:
                    break;
            }
        }

        public void OnSuccess_Purchase()
        {
            SetPurchasable();
        }

        public virtual void SetPurchasable()
        {

        }
    }
}

/*
 * Connects the game's in-app products to Unity IAP as consumables. InitBilling registers each
 * product from ProductDataManager under its numeric ID and then starts Unity purchasing with this
 * object as the listener. OnInitialized or OnInitializeFailed then fills in localized prices or
 * switches to offline product data, and reports through the stored init callback. PurchaseProduct
 * stores the caller's result callback, initializes first when needed, and starts the purchase.
 * ProcessPurchase reports Success through that callback only after local receipt validation
 * passes. The result callback is static, so each new PurchaseProduct call replaces the callback of
 * any purchase still pending.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;

using tangent.tomrun.data;
using tangent.tomrun.ui.popup;
using tangent.tomrun.ui.lobby.store;
using tangent.tomrun.network;
using tangent.tomrun.networkManager;

namespace tangent.tomrun.billing
{
	public class BillingManager : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Shape of the unified receipt string read by JsonUtility, which matches fields to JSON
		/// keys by exact name, so these field names must not be renamed.
		/// </summary>
		public class IAPReceipt
		{
			public string Store;			///GooglePlay
			public string TransactionID;
			public string Payload;
			public string json;				/// RECEIPT/json
		}

		/// <summary>
		/// Read from IAPReceipt.Payload; its json field is itself a JSON string that is parsed a
		/// second time into IAPPayLoad.
		/// </summary>
		public class IAPReceiptJsonData
		{
			public string json;			///the same as RECEIPT/Payload.json
			public string signature;
		}

		/// <summary>
		/// Innermost purchase record; ProcessPurchase only logs these fields and never uses them to
		/// decide the outcome.
		/// </summary>
		public class IAPPayLoad
		{
			public string orderId;
			public string packageName;
			public string productId;
			public string purchaseTime;
			public string purchaseState;
			public string developerPayload;
			public string purchaseToken;
		}

		public enum BILLING_RESULT
		{
			Success,
			Fail,
			Cancel
		}

		/// <summary>
		/// Success comes from ProcessPurchase; Fail and Cancel come from OnPurchaseFailed or from a
		/// failed lazy initialization in PurchaseProduct.
		/// </summary>
		public delegate void Result_Buy(ProductData objProductData, BILLING_RESULT eResult);

		private static BillingManager s_objSingleton;

		// Unity IAP Objects
		private static IStoreController m_controller;
		private static IAppleExtensions m_appleExtensins;

		private static string kProductIDConsumable = "consumable";
		private static string kProductIDNonConsumable = "nonconsumable";
		private static string kProductIDSubscription = "subscription";

		private CrossPlatformValidator validator;

		private static Result_Buy m_fnOnResultBuy;

		/// <summary>
		/// The instance is created on first access and cached in s_objSingleton for later calls.
		/// </summary>
		public static BillingManager Instance
		{
			get 
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new BillingManager();
				}
				return s_objSingleton;
			}
		}

		/// <summary>
		/// When offline, this switches products to offline data and reports false at once without
		/// touching Unity IAP. Only the online path stores the callback, and OnInitialized or
		/// OnInitializeFailed later invoke whichever callback was stored last.
		/// </summary>
		public void InitBilling(Action<bool> callBack)
		{
			TLog.Log("Start BilingManager");
			List<ProductData> lstIAP = ProductDataManager.Instance.GetInAppProductList();

			if(!SharedData.Instance.isOnline)
			{
				ProductDataManager.Instance.OfflineInAppProduct();
				if(callBack != null)
				{
					callBack(false);
				}
				return;
			}

			m_InitCallBack = callBack;

			var module = StandardPurchasingModule.Instance();
			// This setting only affects the fake store that Unity IAP uses when no real store is
			// present.
			module.useFakeStoreUIMode = FakeStoreUIMode.DeveloperUser;

			var builder = ConfigurationBuilder.Instance(module);
			foreach( ProductData objIAP in lstIAP)
			{
				TLog.Log("Add ProductItem Id : " + objIAP.ID);
				// Each product becomes a Consumable whose id is its numeric ID as text, with the
				// same SKU for both stores. For example, ID 3 is purchased as "3", which is why
				// ProcessPurchase can int.Parse definition.id back into 3.
				builder.AddProduct(objIAP.ID.ToString(), ProductType.Consumable, new IDs 
				{
					{ objIAP.SKU, GooglePlay.Name},
					{ objIAP.SKU, AppleAppStore.Name} 
				});
			}

			// The validator checks receipts against the GooglePlayTangle and AppleTangle key data
			// and this app's identifier. A receipt that fails the check throws
			// IAPSecurityException in ProcessPurchase.
			validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);

			// This call is asynchronous: the outcome arrives later through OnInitialized or
			// OnInitializeFailed.
			UnityPurchasing.Initialize(this, builder);
		}

		public void DataClear()
		{
		}


		/// <summary>
		/// IStoreListener implementated routines
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="extensions"></param>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			SharedData.Instance.isInApp = true;

			m_controller = controller;
			m_appleExtensins = extensions.GetExtension<IAppleExtensions>();
			// Deferred purchases are only logged by OnDeferred; they do not reach the result
			// callback.
			m_appleExtensins.RegisterPurchaseDeferredListener(OnDeferred);

			List<ProductData> lstIAP = ProductDataManager.Instance.GetInAppProductList();

			foreach (var item in m_controller.products.all)
			{
				if (item.availableToPurchase)
				{
					// Matching works because InitBilling registered each product under
					// ID.ToString().
					ProductData proData = lstIAP.Find(x => x.ID.ToString().Equals(item.definition.id));
					proData.CashPrice = item.metadata.localizedPriceString;
					proData.CurrencyCode = item.metadata.isoCurrencyCode;

					TLog.Log("metadata.localizedPrice: " + item.metadata.localizedPrice);
					TLog.Log("metadata.localizedPriceString: " + item.metadata.localizedPriceString);
					ProductDataManager.Instance.SetInAppPrice(proData.ID, proData);
				}
			}
			TLog.Log("success init");
			if(m_InitCallBack != null)
			{
				// A null product list is treated like a failed initialization: the code switches
				// to offline product data and reports false.
				if (m_controller.products.all == null)
				{
					ProductDataManager.Instance.OfflineInAppProduct();
					m_InitCallBack(false);
				}
				else
				{
					m_InitCallBack(true);
				}
				
			}
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Clears the in-app flag and logs the reason. If an init callback was stored, it
			// switches to offline product data before reporting false.
			SharedData.Instance.isInApp = false;

			TLog.Log("Billing failed to initialize!");
			switch (error)
			{
			case InitializationFailureReason.AppNotKnown:
				TLog.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				TLog.Log("Billing disabled!");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				TLog.Log("No products available for purchase!");
				break;
			}

			if(m_InitCallBack != null)
			{
				ProductDataManager.Instance.OfflineInAppProduct();
				m_InitCallBack(false);
			}
		}


		/// <summary>
		/// The receipt is unwrapped in three layers for logging: the unified receipt, then its
		/// Payload, then the json inside Payload. The caller hears of the purchase only if
		/// validator.Validate succeeds, and an IAPSecurityException only gets logged. Complete is
		/// returned in every case, so Unity IAP closes the transaction either way.
		/// </summary>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
		{
			TLog.Log("Purchase OK: " + e.purchasedProduct.definition.id);
			TLog.Log("Receipt: " + e.purchasedProduct.receipt);
			TLog.Log("localizedPrice: " + e.purchasedProduct.metadata.localizedPrice);
			TLog.Log("transactionID: " + e.purchasedProduct.transactionID);

			if (e.purchasedProduct.receipt != null)
			{
    			IAPReceipt iapReceipt = JsonUtility.FromJson<IAPReceipt>(e.purchasedProduct.receipt);
				IAPReceiptJsonData orderData = new IAPReceiptJsonData();
				IAPPayLoad jsonData = new IAPPayLoad();

				string TransactionID = iapReceipt.TransactionID;

				string signature = string.Empty;
				string json = string.Empty;

    			orderData = JsonUtility.FromJson<IAPReceiptJsonData>(iapReceipt.Payload);
    			TLog.Log("IAP_Helper::ProcessPurchase() / json : " + orderData.json);
    			jsonData = JsonUtility.FromJson<IAPPayLoad>(orderData.json);
    			signature = orderData.signature;
    			json = orderData.json;

    			TLog.LogError("receiptdata !!!!!!!!!!!!!!! : " + orderData.json + " / " + iapReceipt.Payload);

				if(jsonData != null)
				{
	    			TLog.Log("payload : " + jsonData.developerPayload);
	        		TLog.Log("oderid : " + jsonData.orderId);
	        		TLog.Log("packagename : " + jsonData.packageName);
	        		TLog.Log("purchasestate : " + jsonData.purchaseState);
	        		TLog.Log("signature : " + orderData.signature);
	        		TLog.Log("productid : " + jsonData.productId);
	        		TLog.Log("purchasetime : " + jsonData.purchaseTime);
	        		TLog.Log("token : " + jsonData.purchaseToken);
				}

				try {
					IPurchaseReceipt[] results = validator.Validate(e.purchasedProduct.receipt);
					TLog.Log("Receipt is valid. Contents:");
					foreach (IPurchaseReceipt result in results)
					{
						TLog.Log(result.productID);
						TLog.Log(result.purchaseDate);
						TLog.Log(result.transactionID);
						GooglePlayReceipt google = result as GooglePlayReceipt;
						if (null != google)
						{
							TLog.Log(google.purchaseState);
							TLog.Log(google.purchaseToken);
						}

						AppleInAppPurchaseReceipt apple = result as AppleInAppPurchaseReceipt;
						if (null != apple)
						{
							TLog.Log(apple.originalTransactionIdentifier);
							TLog.Log(apple.cancellationDate);
							TLog.Log(apple.quantity);
						}
					}

					// Records the product id and a 0 state joined by a semicolon, so product 3
					// gives "3;0".
					SharedData.Instance.inAppPurchaseState = string.Format("{0};{1}", e.purchasedProduct.definition.id, 0);
					TLog.LogError("m_fnOnResultBuy : " + (m_fnOnResultBuy == null));
					if(m_fnOnResultBuy != null)
					{
						// definition.id holds the numeric ID text registered in InitBilling, so
						// int.Parse recovers the key for ProductDataManager.
						ProductData iapData = ProductDataManager.Instance.GetById(int.Parse(e.purchasedProduct.definition.id));
						m_fnOnResultBuy(iapData, BILLING_RESULT.Success);
					}
				} catch (IAPSecurityException) {
					TLog.Log("Invalid receipt, not unlocking content");
				}
			}

			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product i, PurchaseFailureReason p)
		{
			TLog.Log("Purchase failed Reason : " + p);
			TLog.Log("Purchase failed:: " + i.definition.id);
			TLog.Log("Receipt failed:: " + i.receipt);
			TLog.Log("localizedPrice failed:: " + i.metadata.localizedPrice);
			TLog.Log("transactionID failed:: " + i.transactionID);
			// UserCancelled maps to Cancel and every other reason maps to Fail. The product passed
			// back is m_buyProduct, not the failed Product i.
			if(p != PurchaseFailureReason.UserCancelled)
			{
				m_fnOnResultBuy(m_buyProduct, BILLING_RESULT.Fail);
			}
			else
			{
				m_fnOnResultBuy(m_buyProduct, BILLING_RESULT.Cancel);
			}
		}

		private void OnDeferred(Product item)
		{
			TLog.Log("Purchase deferred: " + item.definition.id);
		}

		/// <summary>
		/// The callback is stored first so that both the direct path and the lazy-initialization
		/// path report through it. When billing is not initialized, the method shows the loading
		/// indicator and reinitializes. It then lets TabAsset and StorePopup refresh their data for
		/// the new prices or offline state, hides the indicator, and either starts the purchase or
		/// reports Fail.
		/// </summary>
		public void PurchaseProduct(int Id, Result_Buy resultBuyCallBack)
		{
			m_fnOnResultBuy = null;
			m_fnOnResultBuy = resultBuyCallBack;

			if (!IsInitialized())
			{
				PopupManager.Instance.i_objLoadingIndicator.Open();
				
				InitBilling(delegate(bool isSuccess) {
					if(TabAsset.OnResetData != null)
					{
						TabAsset.OnResetData();
					}
					if(StorePopup.OnResetData != null)
					{
						StorePopup.OnResetData();
					}

					PopupManager.Instance.i_objLoadingIndicator.Close();

					if (isSuccess)
						m_controller.InitiatePurchase(Id.ToString(), SharedData.Instance.payLoad);
					else
						m_fnOnResultBuy(m_buyProduct, BILLING_RESULT.Fail);
				});
				
			}
			else
			{
				// SharedData.payLoad is passed as the developer payload of the purchase request.
				m_controller.InitiatePurchase(Id.ToString(), SharedData.Instance.payLoad);
			}
		}

		/// <summary>
		/// Initialized here means OnInitialized has run and set the static controller.
		/// </summary>
		private bool IsInitialized()
		{
			return m_controller != null;
		}


		/// <summary>
		/// Restoring only goes through the Apple extension. When that extension is missing or
		/// billing is not initialized, the callback receives false synchronously.
		/// </summary>
		public void RestoreTransaction(Action<bool> callBack)
		{
			m_RestoreCallBack = callBack;

			if (m_appleExtensins != null && IsInitialized())
			{
				m_appleExtensins.RestoreTransactions(OnTransactionsRestored);	// restore Purchases
			}
			else
			{
				OnTransactionsRestored(false);
			}
		}

		void OnTransactionsRestored(bool success)
		{
			if(m_RestoreCallBack != null)
			{
				m_RestoreCallBack(success);
			}
		}

		/// <summary>
		/// Set by InitBilling and RestoreTransaction respectively; each new call overwrites the
		/// earlier callback.
		/// </summary>
		private Action<bool> m_InitCallBack;
		private Action<bool> m_RestoreCallBack;

		private ProductData m_buyProduct;
	}
}

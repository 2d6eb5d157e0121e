using System;
using System.Collections.Generic;
using UnityEngine;

using tangent.gamelib.localization;
using tangent.tomrun.billing;
using tangent.tomrun.inapp;
using tangent.tomrun.item;

namespace tangent.tomrun.data
{
	/// <summary>
	/// Count, BonusCount and CashPrice are kept as text, so any parsing happens where they are
	/// used.
	/// </summary>
	public class ProductDataCSVRow : CSV2ClassBase
	{
		public ProductDataCSVRow() { }
		
		public int ID { get; private set; }
		public string PrerequisiteItemID { get; private set; }
		public int PrerequisiteItemCount { get; private set; }
		public string ItemID { get; private set; }
		public string Count { get; private set; }
		public string BonusCount { get; private set; }
		public int Price { get; private set; }
		public string PaymentType { get; private set; }
		public string IconID { get; private set; }
		public string SKU { get; private set; }
		public string CurrencyCode { get; private set; }
		public string CashPrice { get; private set; }
		public int Consumable { get; private set; }
		public int ExpireTime { get; private set; }
	}
	//상품(Product) 데이터(CSV2Class)를 관리하는 클래스
	public class ProductDataStringLoader : DataLoader
	{
		public ProductDataStringLoader() { }
		
		/// <summary>
		/// Nothing is cleared here; the display strings stay until they are applied again.
		/// </summary>
		public void DataClear()
		{
		}

		/// Product 데이터를 CSV 파일에서 읽어오기 
		public void SetData(string strCSV)
		{
			// Parses the CSV as display-string rows, not product rows, and hands them to
			// ProductDataManager.
			CSV2Class<DisplayStringCSV> csvStrDataProduct = new CSV2Class<DisplayStringCSV>();
			csvStrDataProduct.Load(strCSV);
			ProductDataManager.Instance.ApplyDisplayString(csvStrDataProduct.All);
		}
	}

	/// <summary>
	/// Products of the store (GameData PRODUCT) and buying them. Rows with an ID from
	/// SET_PRODUCT_ID_START are set (event) products.
	/// </summary>
	public class ProductDataManager : DataLoader
	{
		private const int SET_PRODUCT_ID_START = 1000000;

		private static ProductDataManager s_objSingleton = null;

		private List<ProductData> m_listProduct = new List<ProductData>();
		private List<DisplayStringCSV> m_displayStringCSVList;

		private ProductDataManager() { }

		public static ProductDataManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new ProductDataManager();
				}
				return s_objSingleton;
			}
		}

		public void DataClear()
		{
			m_listProduct.Clear();
			m_displayStringCSVList = null;
		}

		public void SetData(string strCSV)
		{
			Debug.Log("Product Data Loaded : " + strCSV);

			CSV2Class<ProductDataCSVRow> objCSV = new CSV2Class<ProductDataCSVRow>();
			objCSV.Load(strCSV);

			foreach (ProductDataCSVRow objRow in objCSV.All)
			{
				m_listProduct.Add(objRow.ID >= SET_PRODUCT_ID_START ? new SetProductData(objRow) : new ProductData(objRow));
			}

			// Names that arrived before the products are applied now.
			if (m_displayStringCSVList != null)
			{
				ApplyDisplayString(m_displayStringCSVList);
			}
		}

		/// <summary>
		/// Product names keyed by product ID. Kept until SetData when no product is loaded yet.
		/// </summary>
		public void ApplyDisplayString(List<DisplayStringCSV> _displayStringCSVList)
		{
			if (_displayStringCSVList == null)
			{
				return;
			}

			if (m_listProduct.Count == 0)
			{
				m_displayStringCSVList = _displayStringCSVList;
				return;
			}

			SUPPORTED_LANGUAGE_TYPE eLanguage = (SUPPORTED_LANGUAGE_TYPE)Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), LocalizationManager.Instance.Language, false);
			foreach (DisplayStringCSV objCSV in _displayStringCSVList)
			{
				int nID;
				ProductData objData = int.TryParse(objCSV.ID, out nID) ? GetById(nID) : null;
				if (objData != null)
				{
					objData.DisplayString = objCSV.GetStringByLanguage(eLanguage);
				}
			}
			m_displayStringCSVList = null;
		}

		public ProductData GetById(int nID)
		{
			return m_listProduct.Find(x => x.ID == nID);
		}

		public SetProductData GetSetProductDataByID(int nID)
		{
			return GetById(nID) as SetProductData;
		}

		public ProductData GetByItemID(ITEM_PREDEFINED_ID eItemID)
		{
			return m_listProduct.Find(x => !(x is SetProductData) && x.m_arrItemID[0] == (int)eItemID);
		}

		/// <summary>
		/// Plain products whose item is of the category. Of a chain only the level offered now
		/// is listed.
		/// </summary>
		public ProductData[] GetList(ITEM_CATEGORY_TYPE eCategory)
		{
			return m_listProduct.FindAll(x => !(x is SetProductData) && x.ItemData != null && x.ItemData.CategoryType == eCategory
				&& (x.PrerequisiteItemID == 0 || GetCurrentLevel(x) == x)).ToArray();
		}

		/// <summary>
		/// Products for the store opened during a run: plain products of items used in a run.
		/// </summary>
		public ProductData[] GetRunningProductList()
		{
			return m_listProduct.FindAll(x => !(x is SetProductData) && x.ItemData != null && x.ItemData.ConsumePlaceType != ITEM_CONSUME_PLACE_TYPE.NULL).ToArray();
		}

		public SetProductData[] GetEventProductList()
		{
			return m_listProduct.FindAll(x => x is SetProductData).ConvertAll(x => (SetProductData)x).ToArray();
		}

		/// <summary>
		/// The level of objData's chain with the highest prerequisite count that is owned.
		/// </summary>
		private ProductData GetCurrentLevel(ProductData objData)
		{
			long lOwned = Inventory.Instance.GetItemCount((ITEM_PREDEFINED_ID)objData.PrerequisiteItemID);
			ProductData objCurrent = null;
			foreach (ProductData objLevel in m_listProduct)
			{
				if (objLevel.PrerequisiteItemID == objData.PrerequisiteItemID && objLevel.PrerequisiteItemCount <= lOwned
					&& (objCurrent == null || objLevel.PrerequisiteItemCount > objCurrent.PrerequisiteItemCount))
				{
					objCurrent = objLevel;
				}
			}
			return objCurrent;
		}

		/// <summary>
		/// The next level of the chain, or the product itself at the last level (or without a chain).
		/// </summary>
		public ProductData GetSuccessional(ProductData objData)
		{
			ProductData objNext = objData;
			foreach (ProductData objLevel in m_listProduct)
			{
				if (objData.PrerequisiteItemID != 0 && objLevel.PrerequisiteItemID == objData.PrerequisiteItemID
					&& objLevel.PrerequisiteItemCount > objData.PrerequisiteItemCount
					&& (objNext == objData || objLevel.PrerequisiteItemCount < objNext.PrerequisiteItemCount))
				{
					objNext = objLevel;
				}
			}
			return objNext;
		}

		public List<ProductData> GetInAppProductList()
		{
			return m_listProduct.FindAll(x => x.PaymentType == ITEM_PREDEFINED_ID.CASH);
		}

		/// <summary>
		/// Without the store the table's own prices are shown.
		/// </summary>
		public void OfflineInAppProduct()
		{
			foreach (ProductData objData in GetInAppProductList())
			{
				objData.CashPrice = objData.m_objRow.CashPrice;
				objData.CurrencyCode = objData.m_objRow.CurrencyCode;
			}
		}

		public void SetInAppPrice(int nID, ProductData objPrice)
		{
			ProductData objData = GetById(nID);
			if (objData != null)
			{
				objData.CashPrice = objPrice.CashPrice;
				objData.CurrencyCode = objPrice.CurrencyCode;
			}
		}

		/// <summary>
		/// Credits every item of the product (count plus bonus); a set product is recorded as bought.
		/// </summary>
		public void AddProductToInventory(ProductData objData)
		{
			if (objData == null)
			{
				return;
			}

			for (int i = 0; i < objData.m_arrItemID.Length; ++i)
			{
				long lCount = objData.m_arrCount[i] + objData.m_arrBonusCount[i];
				Inventory.Instance.AddItem((ITEM_PREDEFINED_ID)objData.m_arrItemID[i], lCount);
				UserTaskManager.Instance.OnBuyItem(objData.m_arrItemID[i], lCount);
			}

			if (objData is SetProductData)
			{
				Inventory.Instance.AddEventProduct(objData.ID);
			}
		}

		/// <summary>
		/// COIN/PEANUT products are paid and credited at once. CASH products answer WAIT_CALLBACK,
		/// then the billing result.
		/// </summary>
		public void Buy(ProductData objData, Action<BUY_RESULT_TYPE> fnOnResult)
		{
			// A level of a chain is sold only at its own level (not again once bought).
			if (objData == null || (objData.PrerequisiteItemID != 0 && Inventory.Instance.GetItemCount((ITEM_PREDEFINED_ID)objData.PrerequisiteItemID) != objData.PrerequisiteItemCount))
			{
				fnOnResult(BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT);
				return;
			}

			if (objData.PaymentType == ITEM_PREDEFINED_ID.CASH)
			{
				fnOnResult(BUY_RESULT_TYPE.WAIT_CALLBACK);
				BillingManager.Instance.PurchaseProduct(objData.ID, (objBought, eResult) => fnOnResult(OnBillingResult(objBought, eResult)));
				return;
			}

			BUY_RESULT_TYPE eResultType = Pay(objData.PaymentType, objData.Price);
			if (eResultType == BUY_RESULT_TYPE.SUCCESS)
			{
				AddProductToInventory(objData);
			}
			fnOnResult(eResultType);
		}

		private BUY_RESULT_TYPE OnBillingResult(ProductData objBought, BillingManager.BILLING_RESULT eResult)
		{
			switch (eResult)
			{
				case BillingManager.BILLING_RESULT.Success:
					AddProductToInventory(objBought);
					// Credited here, so TabAsset must not credit the pending purchase again.
					SharedData.Instance.inAppPurchaseState = string.Format("{0};{1}", -1, (int)SharedData.InAppPurchaseState.SaveSuccess);
					return BUY_RESULT_TYPE.SUCCESS;
				case BillingManager.BILLING_RESULT.Cancel:
					return BUY_RESULT_TYPE.FAIL_BILLING_CANCELED;
				default:
					return BUY_RESULT_TYPE.FAIL_BILLING_PROCESS_FAIL;
			}
		}

		private BUY_RESULT_TYPE Pay(ITEM_PREDEFINED_ID ePaymentType, long lPrice)
		{
			if (ePaymentType != ITEM_PREDEFINED_ID.COIN && ePaymentType != ITEM_PREDEFINED_ID.PEANUT)
			{
				return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
			}

			if (Inventory.Instance.GetItemCount(ePaymentType) < lPrice)
			{
				return (ePaymentType == ITEM_PREDEFINED_ID.COIN) ? BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN : BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY;
			}

			Inventory.Instance.ConsumeItem(ePaymentType, lPrice);
			return BUY_RESULT_TYPE.SUCCESS;
		}

		/// <summary>
		/// A costume marked NeedBaseCostume needs the character's base costume (ID 0) first.
		/// </summary>
		public BUY_RESULT_TYPE BuyCostume(int nCharacterID, int nCostumeID)
		{
			CostumeData objCostume = CostumeDataManager.Instance.GetCostumeData(nCharacterID, nCostumeID);
			if (objCostume == null || CharacterInventory.Instance.HasCostume(nCharacterID, nCostumeID))
			{
				return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
			}

			if (objCostume.NeedBaseCostume && !CharacterInventory.Instance.HasCostume(nCharacterID, 0))
			{
				return BUY_RESULT_TYPE.FAIL_NEED_BASE_COSTUME;
			}

			BUY_RESULT_TYPE eResultType = Pay((ITEM_PREDEFINED_ID)objCostume.PaymentType, objCostume.Price);
			if (eResultType == BUY_RESULT_TYPE.SUCCESS)
			{
				CharacterInventory.Instance.AddCostume(nCharacterID, nCostumeID);
			}
			return eResultType;
		}

		/// <summary>
		/// Option 0 is the vehicle itself; another option needs the vehicle first. Every option
		/// costs the price of the vehicle's option row.
		/// </summary>
		public BUY_RESULT_TYPE BuyVehicle(int nVehicleID, int nOptionIndex)
		{
			VehicleData objVehicle = VehicleDataManager.Instance.GetVehicleData(nVehicleID);
			VehicleState objState = VehicleInventory.Instance.GetVehicleState(nVehicleID);
			if (objVehicle == null || objVehicle.GetOption() == null || nOptionIndex < 0 || (objState != null && objState.HasOption(nOptionIndex)))
			{
				return BUY_RESULT_TYPE.FAIL_INVALID_ARGUMENT;
			}

			if (objState == null && nOptionIndex > 0)
			{
				return BUY_RESULT_TYPE.FAIL_NEED_BASE_COSTUME;
			}

			BUY_RESULT_TYPE eResultType = Pay(objVehicle.GetOption().PaymentType, objVehicle.GetOption().Price);
			if (eResultType == BUY_RESULT_TYPE.SUCCESS)
			{
				VehicleInventory.Instance.AddVehicle(nVehicleID, nOptionIndex);
			}
			return eResultType;
		}
	}
}

using UnityEngine;

using tangent.tomrun.inapp;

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
}

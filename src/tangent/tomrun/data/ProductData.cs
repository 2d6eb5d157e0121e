using System.Globalization;

using tangent.tomrun.item;

namespace tangent.tomrun.data
{
	/// <summary>
	/// Runtime form of one ProductDataCSVRow. Items are looked up when used, so the item table may
	/// load after the products. ItemID, Count and BonusCount may be ';' lists (set products).
	/// </summary>
	public class ProductData
	{
		internal readonly ProductDataCSVRow m_objRow;
		internal readonly int[] m_arrItemID;
		internal readonly int[] m_arrCount;
		internal readonly int[] m_arrBonusCount;

		public ProductData(ProductDataCSVRow objRow)
		{
			m_objRow = objRow;
			CashPrice = objRow.CashPrice;
			CurrencyCode = objRow.CurrencyCode;
			PaymentType = (ITEM_PREDEFINED_ID)ItemDataCSV.ConvertItemId(objRow.PaymentType);
			PrerequisiteItemID = ItemDataCSV.ConvertItemId(objRow.PrerequisiteItemID);

			string[] arrItem = objRow.ItemID.Split(';');
			string[] arrCount = objRow.Count.Split(';');
			string[] arrBonus = objRow.BonusCount.Split(';');
			m_arrItemID = new int[arrItem.Length];
			m_arrCount = new int[arrItem.Length];
			m_arrBonusCount = new int[arrItem.Length];
			for (int i = 0; i < arrItem.Length; ++i)
			{
				m_arrItemID[i] = ItemDataCSV.ConvertItemId(arrItem[i].Trim());
				m_arrCount[i] = ToInt(arrCount, i);
				m_arrBonusCount[i] = ToInt(arrBonus, i);
			}
		}

		private static int ToInt(string[] arrValue, int nIndex)
		{
			return (nIndex < arrValue.Length && arrValue[nIndex].Trim().Length > 0) ? int.Parse(arrValue[nIndex].Trim(), CultureInfo.InvariantCulture) : 0;
		}

		public int ID { get { return m_objRow.ID; } }
		public string SKU { get { return m_objRow.SKU; } }
		public string CashPrice { get; set; }
		public string CurrencyCode { get; set; }
		public int Price { get { return m_objRow.Price; } }
		public ITEM_PREDEFINED_ID PaymentType { get; private set; }
		public string DisplayString { get; set; }

		/// <summary>
		/// 0 = none. A product with a prerequisite is one level of a chain (e.g. upgrades): it is
		/// sold while exactly PrerequisiteItemCount of that item is owned.
		/// </summary>
		public int PrerequisiteItemID { get; private set; }
		public int PrerequisiteItemCount { get { return m_objRow.PrerequisiteItemCount; } }

		public ItemData ItemData { get { return ItemDataManager.Instance.GetById(m_arrItemID[0]); } }
		public int Count { get { return m_arrCount[0]; } }
		public int BonusCount { get { return m_arrBonusCount[0]; } }
	}
}

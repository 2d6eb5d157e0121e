using UnityEngine;

using tangent.tomrun.resource;

namespace tangent.tomrun.data
{
	/// <summary>
	/// Bundle (event) product: several items in one purchase, bought once.
	/// </summary>
	public class SetProductData : ProductData
	{
		public SetProductData(ProductDataCSVRow objRow) : base(objRow)
		{
		}

		public int ItemCount { get { return m_arrItemID.Length; } }
		public int[] CountList { get { return m_arrCount; } }
		public int[] BonusCountList { get { return m_arrBonusCount; } }

		public ItemData[] ItemDataList
		{
			get
			{
				ItemData[] arrItemData = new ItemData[m_arrItemID.Length];
				for (int i = 0; i < arrItemData.Length; ++i)
				{
					arrItemData[i] = ItemDataManager.Instance.GetById(m_arrItemID[i]);
				}
				return arrItemData;
			}
		}

		public Sprite IconSprite { get { return ResourceManager.Instance.GetIcon(this); } }

		/// <summary>
		/// Minutes after the store first registered event products; 0 or less = no limit.
		/// </summary>
		public int ExpireTime { get { return m_objRow.ExpireTime; } }
	}
}

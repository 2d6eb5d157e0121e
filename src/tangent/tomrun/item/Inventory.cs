using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using tangent.tomrun.data;
using tangent.tomrun.constant;

namespace tangent.tomrun.item
{
	/// <summary>
	/// Owned item counts by item id, saved in PlayerPrefs as "id,count;id,count" and mirrored in the item table's
	/// items (Item.Count). It raises ADD/CONSUME with the changed amount; reporting to UserTaskManager is left to the
	/// callers.
	/// </summary>
	public class Inventory
	{
		// A new player starts at score multiplier level 1 (RunningData multiplies the score by this count).
		private static readonly string DEFAULT_ITEM_LIST = string.Format("{0},{1}", (int)ITEM_PREDEFINED_ID.S_MULTIPLY_SCORE, PlayerPrefsValue.DEFAULT_SCORE_MULTIPLIER);

		private PlayerPrefsString m_ppsItemList;		//! 보유 아이템 개수 "id,count;..."
		private PlayerPrefsString m_ppsEventProduct;	//! 구매한 이벤트 상품 ID "id,id"
		private Dictionary<int, long> m_dicCount = new Dictionary<int, long>();
		private HashSet<int> m_eventProductList = new HashSet<int>();
		private InventoryEventManager m_eventManager = new InventoryEventManager();

		private static Inventory s_objSingleton = null;
		public static Inventory Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new Inventory();
				}
				return s_objSingleton;
			}
		}

		private Inventory()
		{
			m_ppsItemList = PlayerPrefsString.Create("ItemList", DEFAULT_ITEM_LIST);
			m_ppsEventProduct = PlayerPrefsString.Create("EventProduct", string.Empty);
			foreach (string strRecord in m_ppsItemList.Value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string[] arrField = strRecord.Split(',');
				m_dicCount[int.Parse(arrField[0], CultureInfo.InvariantCulture)] = long.Parse(arrField[1], CultureInfo.InvariantCulture);
			}
			foreach (string strID in m_ppsEventProduct.Value.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
			{
				m_eventProductList.Add(int.Parse(strID, CultureInfo.InvariantCulture));
			}
		}

		public InventoryEventManager EventManager
		{
			get { return m_eventManager; }
		}

		/// <summary>
		/// Puts the counts into the items of the item table; runs after the table is (re)loaded.
		/// </summary>
		public void Init()
		{
			foreach (KeyValuePair<int, long> pair in m_dicCount)
			{
				Item objItem = GetItem(pair.Key);
				if (objItem != null)
				{
					objItem.Count = pair.Value;
				}
			}
		}

		/// <summary>
		/// Drops every listener and the singleton; the next Instance reloads from PlayerPrefs.
		/// </summary>
		public void DataClear()
		{
			m_eventManager = new InventoryEventManager();
			s_objSingleton = null;
		}

		/// <summary>
		/// The item table's item, or null for an id not in the table.
		/// </summary>
		public Item GetItem(int _itemID)
		{
			return ItemDataManager.Instance.GetById(_itemID) as Item;
		}

		public Item GetItem(ITEM_PREDEFINED_ID _itemID)
		{
			return GetItem((int)_itemID);
		}

		public long GetItemCount(ITEM_PREDEFINED_ID _itemID)
		{
			return GetCount((int)_itemID);
		}

		public void AddItem(ITEM_PREDEFINED_ID _itemID, long _count = 1)
		{
			AddItem((int)_itemID, _count);
		}

		public void AddItem(int _itemID, long _count = 1)
		{
			Item objItem = GetItem(_itemID);
			if (objItem == null)
			{
				Debug.LogError("Inventory.AddItem : no item " + _itemID);
				return;
			}

			SetCount(objItem, GetCount(_itemID) + _count);
			m_eventManager.Dispatch(InventoryEventType.ADD, objItem, _count);
		}

		public bool ConsumeItem(ITEM_PREDEFINED_ID _itemID, long _count = 1)
		{
			return ConsumeItem(GetItem(_itemID), _count);
		}

		/// <summary>
		/// Nothing is taken when fewer than _count are owned.
		/// </summary>
		public bool ConsumeItem(Item _item, long _count = 1)
		{
			if (_item == null || GetCount(_item.ID) < _count)
			{
				return false;
			}

			SetCount(_item, GetCount(_item.ID) - _count);
			m_eventManager.Dispatch(InventoryEventType.CONSUME, _item, _count);
			return true;
		}

		/// <summary>
		/// Owned items used at the start of a run, in StartingPointDisplayOrder.
		/// </summary>
		public Item[] GetStartingPointItemList()
		{
			return m_dicCount.Where(pair => pair.Value > 0).Select(pair => GetItem(pair.Key))
				.Where(item => item != null && item.ConsumePlaceType == ITEM_CONSUME_PLACE_TYPE.STARTING_POINT)
				.OrderBy(item => item.StartingPointDisplayOrder).ToArray();
		}

		public bool HasEventProduct(int _productID)
		{
			return m_eventProductList.Contains(_productID);
		}

		/// <summary>
		/// Records a bought event (set) product.
		/// </summary>
		public void AddEventProduct(int _productID)
		{
			if (m_eventProductList.Add(_productID))
			{
				m_ppsEventProduct.SetValue(string.Join(",", m_eventProductList));
			}
		}

		private long GetCount(int _itemID)
		{
			long lCount;
			m_dicCount.TryGetValue(_itemID, out lCount);
			return lCount;
		}

		private void SetCount(Item _item, long _count)
		{
			_item.Count = _count;
			m_dicCount[_item.ID] = _count;

			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<int, long> pair in m_dicCount)
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0},{1};", pair.Key, pair.Value);
			}
			m_ppsItemList.SetValue(sb.ToString());
		}
	}
}

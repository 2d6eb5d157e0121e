/*
 * Loads item definitions and their localized names. ItemDataManager parses item CSV into Item
 * objects, indexed both by ID and by category. ItemStringLoader parses a display-string CSV and
 * passes its rows to ApplyDisplayString. Item data must be loaded first, since ApplyDisplayString
 * does nothing while no items exist. Lookups for unknown IDs or categories return null.
 */
using System.Collections.Generic;
using tangent.gamelib.localization;
using tangent.tomrun.item;
using UnityEngine;

namespace tangent.tomrun.data
{
	public class ItemStringLoader : DataLoader
	{
		public ItemStringLoader()
		{
		}

		public void DataClear()
		{
		}
		
		public void SetData(string strCSV)
		{
			CSV2Class<DisplayStringCSV> objCSVLoader = new CSV2Class<DisplayStringCSV>();
			objCSVLoader.Load(strCSV);
			
			// Strings are pushed into already-loaded items, so this loader depends on item data
			// being set first.
			ItemDataManager.Instance.ApplyDisplayString(objCSVLoader.All);
		}
	}

	public class ItemDataManager : DataLoader
	{
		private static ItemDataManager s_objSingleton = null;

		/// <summary>
		/// Each entry here is also held in the category set of its CategoryType.
		/// </summary>
		private Dictionary<int                , ItemData>     m_itemListById       = new Dictionary<int, ItemData>();
		private Dictionary<ITEM_CATEGORY_TYPE, HashSet<ItemData>> m_itemListByCategory = new Dictionary<ITEM_CATEGORY_TYPE, HashSet<ItemData>>();

		private ItemDataManager() {}

		public static ItemDataManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new ItemDataManager();
				}
				return s_objSingleton;
			}
		}

		public void DataClear()
		{
			if (m_itemListById != null)
			{
				m_itemListById.Clear();
			}

			if (m_itemListByCategory != null)
			{
				m_itemListByCategory.Clear();
			}
		}

		public void SetData(string strCSV)
		{
			Debug.Log("Item Data Loaded : " + strCSV);

			CSV2Class<ItemDataCSV> objCSVLoader = new CSV2Class<ItemDataCSV>();
			objCSVLoader.Load(strCSV);

			foreach (var itemDataCSV in objCSVLoader.All)
			{
				// Stores Item instances, so callers that get an ItemData here can treat it as an
				// Item.
				ItemData itemData = new Item(itemDataCSV);

				// Dictionary.Add throws ArgumentException on a duplicate ID, which stops the rest
				// of the load.
				m_itemListById.Add(itemData.ID, itemData);

				HashSet<ItemData> itemListHashSet = null;

				// The category set is created the first time a category appears.
				m_itemListByCategory.TryGetValue(itemData.CategoryType, out itemListHashSet);
				if (itemListHashSet == null)
				{
					itemListHashSet = new HashSet<ItemData>();
					m_itemListByCategory.Add(itemData.CategoryType, itemListHashSet);
				}

				itemListHashSet.Add(itemData);
			}
		}

		public ItemData GetById(ITEM_PREDEFINED_ID _idItem)
		{
			return GetById((int)_idItem);
		}

		public ItemData GetById(int _idItem)
		{
			ItemData retData;
			m_itemListById.TryGetValue(_idItem, out retData);
			return retData;
		}

		public HashSet<ItemData> GetByCategory(ITEM_CATEGORY_TYPE _categoryType)
		{
			HashSet<ItemData> retData;
			m_itemListByCategory.TryGetValue(_categoryType, out retData);
			// Returns the stored HashSet itself, so changes made by a caller show up in later
			// lookups.
			return retData;
		}

		public void ApplyDisplayString(List<DisplayStringCSV> _displayStringCSVList)
		{
			if (_displayStringCSVList == null)
				return;

			if (m_itemListById != null && m_itemListById.Count > 0)
			{
				// The current language must be a SUPPORTED_LANGUAGE_TYPE name with matching case,
				// or Enum.Parse throws before any string is applied.
				SUPPORTED_LANGUAGE_TYPE currentLanguage = (SUPPORTED_LANGUAGE_TYPE)System.Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), LocalizationManager.Instance.Language, false);

				foreach (var displayStringCSV in _displayStringCSVList)
				{
					ItemData itemData = null;
					// Rows whose ID matches no loaded item are skipped.
					if (m_itemListById.TryGetValue(ItemDataCSV.ConvertItemId(displayStringCSV.ID), out itemData))
					{
						itemData.DisplayString = displayStringCSV.GetStringByLanguage(currentLanguage);
					}
				}
			}
		}
	}
}

/*
 * Builds the typed, read-only fields of an item from a parsed CSV row. Blank optional columns get
 * defaults: an int.MaxValue consume limit, display order 0 and a NULL consume place. Category is
 * required, because Enum.Parse throws on null or unknown names.
 */
using System;

using UnityEngine;

using tangent.tomrun.item;
using tangent.tomrun.resource;

namespace tangent.tomrun.data
{
	public class ItemData
	{
		public readonly int                  ID;
		public readonly int                  StartingPointConsumeLimit;
		public readonly int                  StartingPointDisplayOrder;
		public readonly ITEM_CATEGORY_TYPE   CategoryType;
		public readonly ITEM_CONSUME_PLACE_TYPE   ConsumePlaceType;

		private string m_displayString;

		public ItemData(ItemDataCSV _dataCSV)
		{
			this.ID = ItemDataCSV.ConvertItemId(_dataCSV.ID);
			
			if (_dataCSV.StartingPointConsumeLimit != null && _dataCSV.StartingPointConsumeLimit.Length > 0)
			{
				// Convert.ToInt32 throws FormatException on non-numeric text, so a bad value stops
				// construction.
				this.StartingPointConsumeLimit = Convert.ToInt32(_dataCSV.StartingPointConsumeLimit);
			}
			else
			{
				this.StartingPointConsumeLimit = int.MaxValue;
			}
			
			if (_dataCSV.StartingPointDisplayOrder != null && _dataCSV.StartingPointDisplayOrder.Length > 0)
			{
				this.StartingPointDisplayOrder = Convert.ToInt32(_dataCSV.StartingPointDisplayOrder);
			}
			else
			{
				this.StartingPointDisplayOrder = 0;
			}

			// Enum.Parse is case-sensitive here, so the column must spell the enum name exactly.
			this.CategoryType = (ITEM_CATEGORY_TYPE)Enum.Parse(typeof(ITEM_CATEGORY_TYPE), _dataCSV.Category);
			
			if (_dataCSV.ConsumePlace != null && _dataCSV.ConsumePlace.Length > 0)
			{
				this.ConsumePlaceType = (ITEM_CONSUME_PLACE_TYPE)Enum.Parse(typeof(ITEM_CONSUME_PLACE_TYPE), _dataCSV.ConsumePlace);
			}
			else
			{
				this.ConsumePlaceType = ITEM_CONSUME_PLACE_TYPE.NULL;
			}
		}

		public Sprite IconSprite
		{
			get
			{
				// Looked up from ResourceManager on every read; nothing is cached.
				return ResourceManager.Instance.GetIcon(ID);
			}
		}

		public string DisplayString
		{
			get { return m_displayString; }
			// Filled in after loading by ItemDataManager.ApplyDisplayString and stays null until
			// then.
			set { m_displayString = value; }
		}
	}
}

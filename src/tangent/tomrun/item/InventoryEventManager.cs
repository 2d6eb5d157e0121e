/*
 * Keeps one multicast delegate per pair of event type and item id. AddListener combines a handler
 * into that pair's delegate, RemoveListener takes it back out, and Dispatch, callable only inside
 * this assembly, invokes the combined delegate with the item and its count change. The
 * predefined-id overloads cast to int and forward, so both kinds of id reach the same entry.
 */
using System.Collections.Generic;

namespace tangent.tomrun.item
{
	/// <summary>
	/// Inventory listeners by event type and item id.
	/// </summary>
	public class InventoryEventManager
	{
		public delegate void ON_INVENTORY_EVENT(Item objItem, long lCountDelta);

		private Dictionary<KeyValuePair<InventoryEventType, int>, ON_INVENTORY_EVENT> m_dicListener = new Dictionary<KeyValuePair<InventoryEventType, int>, ON_INVENTORY_EVENT>();

		public void AddListener(InventoryEventType _eventType, ITEM_PREDEFINED_ID _itemID, ON_INVENTORY_EVENT _handler)
		{
			AddListener(_eventType, (int)_itemID, _handler);
		}

		public void AddListener(InventoryEventType _eventType, int _itemID, ON_INVENTORY_EVENT _handler)
		{
			KeyValuePair<InventoryEventType, int> key = new KeyValuePair<InventoryEventType, int>(_eventType, _itemID);
			ON_INVENTORY_EVENT handler;
			m_dicListener.TryGetValue(key, out handler);
			// A missing key leaves handler null, and null plus a handler is just that handler, so
			// the first add needs no special case; adding one handler twice makes it run twice.
			m_dicListener[key] = handler + _handler;
		}

		public void RemoveListener(InventoryEventType _eventType, ITEM_PREDEFINED_ID _itemID, ON_INVENTORY_EVENT _handler)
		{
			RemoveListener(_eventType, (int)_itemID, _handler);
		}

		public void RemoveListener(InventoryEventType _eventType, int _itemID, ON_INVENTORY_EVENT _handler)
		{
			KeyValuePair<InventoryEventType, int> key = new KeyValuePair<InventoryEventType, int>(_eventType, _itemID);
			ON_INVENTORY_EVENT handler;
			if (m_dicListener.TryGetValue(key, out handler))
			{
				// Removing the last handler stores null under the key instead of deleting it,
				// which is why Dispatch also checks for null.
				m_dicListener[key] = handler - _handler;
			}
		}

		internal void Dispatch(InventoryEventType _eventType, Item _item, long _countDelta)
		{
			ON_INVENTORY_EVENT handler;
			if (m_dicListener.TryGetValue(new KeyValuePair<InventoryEventType, int>(_eventType, _item.ID), out handler) && handler != null)
			{
				handler(_item, _countDelta);
			}
		}
	}
}

using tangent.tomrun.data;

namespace tangent.tomrun.item
{
	/// <summary>
	/// An item of the item table with the count the player owns. ItemDataManager makes one per row, so the table's
	/// item and the inventory's item are the same object; Inventory sets the count.
	/// </summary>
	public class Item : ItemData
	{
		private const int UPGRADE_ITEM_START = 32;

		public Item(ItemDataCSV _dataCSV) : base(_dataCSV)
		{
		}

		public long Count { get; internal set; }

		/// <summary>
		/// Instant (timed) items run from CONCENTRATION to DOUBLE_COIN; the upgrade item of each has the same offset
		/// from the upgrade start.
		/// </summary>
		public static int GetInstantItemCount()
		{
			return ITEM_PREDEFINED_ID.DOUBLE_COIN - ITEM_PREDEFINED_ID.CONCENTRATION + 1;
		}

		public static int GetInstantItemStartIndex()
		{
			return (int)ITEM_PREDEFINED_ID.CONCENTRATION;
		}

		public static int GetUpgradeItemStartIndex()
		{
			return UPGRADE_ITEM_START;
		}
	}
}

/*
 * Kinds of inventory change that InventoryEventManager keys its listeners by.
 */
namespace tangent.tomrun.item
{
	public enum InventoryEventType
	{
		ADD,
		CONSUME,
	}
}

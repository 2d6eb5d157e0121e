using tangent.tomrun.item;

/// <summary>
/// The runner's power-ups, under the item ids that the running UI and data use for them.
/// </summary>
public enum ITEMS
{
	SKATEBOARD = ITEM_PREDEFINED_ID.T_USE_RIDE,
	BIGFOOT = ITEM_PREDEFINED_ID.WATER,
	MAGNET = ITEM_PREDEFINED_ID.MAGNET,
	INFINITY = ITEM_PREDEFINED_ID.CONCENTRATION,
	RANDOM = ITEM_PREDEFINED_ID.MYSTERY_BOX,
}

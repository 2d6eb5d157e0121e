namespace tangent.tomrun.item
{
	/// <summary>
	/// Item table ConsumePlace: where an item is used; an empty cell is NULL.
	/// </summary>
	public enum ITEM_CONSUME_PLACE_TYPE
	{
		NULL = 0,
		STARTING_POINT,
	}
}

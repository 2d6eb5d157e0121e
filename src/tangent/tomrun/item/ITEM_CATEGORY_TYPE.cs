namespace tangent.tomrun.item
{
	/// <summary>
	/// Item table Category; the store lists products by it.
	/// </summary>
	public enum ITEM_CATEGORY_TYPE
	{
		GAME_CASH,
		TICKET,
		DOGTOY,
		UPGRADE,
	}
}

namespace tangent.tomrun.data
{
	/// <summary>
	/// LocalizationManager categories of the display string tables; the name is the category.
	/// </summary>
	public enum DISPLAYSTRING_CATEGORY_TYPE
	{
		TIP,
		EARLY_UI,
		UI,
	}
}

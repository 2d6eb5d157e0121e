namespace tangent.tomrun.data
{
	/// <summary>
	/// Languages of the string tables; each name is a DisplayStringCSV column and a LocalizationManager language.
	/// </summary>
	public enum SUPPORTED_LANGUAGE_TYPE
	{
		Korean,
		English,
		Japanese,
		ChineseSimplified,
		ChineseTraditional,
		German,
		Italian,
		Spanish,
		French,
		Indonesian,
		Portuguese,
		Vietnamese,
		Turkish,
		Thai,
		Russian,
		Hindi,
	}
}

namespace tangent.gamelib.localization
{
	public class LocalizationPhrase
	{
		public LocalizationPhrase(string _text)
		{
			Text = _text;
		}

		/// <summary>
		/// Text is fixed once constructed; a null argument is kept as given.
		/// </summary>
		public string Text { get; private set; }
	}
}

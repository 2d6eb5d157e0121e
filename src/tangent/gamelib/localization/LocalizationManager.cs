using System.Collections.Generic;
using System.Linq;

namespace tangent.gamelib.localization
{
	/// <summary>
	/// Text phrases by language, category and id, filled by DisplayStringManager; lookups use the current language.
	/// </summary>
	public class LocalizationManager
	{
		private static LocalizationManager s_objSingleton = null;

		private Dictionary<string, Dictionary<string, Dictionary<string, LocalizationPhrase>>> m_dicPhrase = new Dictionary<string, Dictionary<string, Dictionary<string, LocalizationPhrase>>>();
		private List<string> m_languageList = new List<string>();
		private string m_language = "English";

		public static LocalizationManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new LocalizationManager();
				}
				return s_objSingleton;
			}
		}

		/// <summary>
		/// Current language name, a SUPPORTED_LANGUAGE_TYPE name; English until SetLanguage.
		/// </summary>
		public string Language
		{
			get { return m_language; }
		}

		public void Clear()
		{
			m_dicPhrase.Clear();
			m_languageList.Clear();
		}

		public void AddLanguage(string _language)
		{
			if (m_dicPhrase.ContainsKey(_language) == false)
			{
				m_dicPhrase[_language] = new Dictionary<string, Dictionary<string, LocalizationPhrase>>();
				m_languageList.Add(_language);
			}
		}

		public void SetLanguage(string _language)
		{
			m_language = _language;
		}

		/// <summary>
		/// Adds the category to every language added so far.
		/// </summary>
		public void AddCategory(string _category)
		{
			foreach (string language in m_languageList)
			{
				GetCategory(language, _category);
			}
		}

		/// <summary>
		/// A later phrase with the same id replaces the earlier one.
		/// </summary>
		public void AddTextPhrase(string _language, string _category, string _id, string _text)
		{
			AddLanguage(_language);
			GetCategory(_language, _category)[_id] = new LocalizationPhrase(_text);
		}

		public LocalizationPhrase GetPhrase(string _category, string _id)
		{
			return GetPhrase_Language(_category, _id, m_language);
		}

		/// <summary>
		/// Never null: callers read Text at once, so a missing phrase comes back with its id as the text.
		/// </summary>
		public LocalizationPhrase GetPhrase_Language(string _category, string _id, string _language)
		{
			Dictionary<string, Dictionary<string, LocalizationPhrase>> dicCategory;
			Dictionary<string, LocalizationPhrase> dicPhrase;
			LocalizationPhrase phrase;
			if (m_dicPhrase.TryGetValue(_language, out dicCategory) && dicCategory.TryGetValue(_category, out dicPhrase) && dicPhrase.TryGetValue(_id, out phrase))
			{
				return phrase;
			}
			return new LocalizationPhrase(_id);
		}

		/// <summary>
		/// A random phrase of the category in the current language, or null when there is none.
		/// </summary>
		public LocalizationPhrase GetRandomPhrase(string _category)
		{
			Dictionary<string, Dictionary<string, LocalizationPhrase>> dicCategory;
			Dictionary<string, LocalizationPhrase> dicPhrase;
			if (m_dicPhrase.TryGetValue(m_language, out dicCategory) == false || dicCategory.TryGetValue(_category, out dicPhrase) == false || dicPhrase.Count == 0)
			{
				return null;
			}
			return dicPhrase.Values.ElementAt(UnityEngine.Random.Range(0, dicPhrase.Count));
		}

		public string[] GetLanguageList()
		{
			return m_languageList.ToArray();
		}

		private Dictionary<string, LocalizationPhrase> GetCategory(string _language, string _category)
		{
			Dictionary<string, Dictionary<string, LocalizationPhrase>> dicCategory = m_dicPhrase[_language];
			Dictionary<string, LocalizationPhrase> dicPhrase;
			if (dicCategory.TryGetValue(_category, out dicPhrase) == false)
			{
				dicPhrase = new Dictionary<string, LocalizationPhrase>();
				dicCategory[_category] = dicPhrase;
			}
			return dicPhrase;
		}
	}
}

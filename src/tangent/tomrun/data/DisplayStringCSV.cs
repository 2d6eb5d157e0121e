/*
 * Holds one localized string row: an ID and one column per supported language.
 * DisplayStringManager loads these rows and registers each language column as a phrase under the
 * row's ID. GetStringByLanguage picks the column for a SUPPORTED_LANGUAGE_TYPE value.
 */
namespace tangent.tomrun.data {
	public class DisplayStringCSV : CSV2ClassBase {
		/// <summary>
		/// The key under which every language's text for this row is registered with the
		/// localization manager.
		/// </summary>
		public string ID {
			get;
			private set;
		}
		public string Korean {
			get;
			private set;
		}
		public string English {
			get;
			private set;
		}
		public string Japanese {
			get;
			private set;
		}
		public string ChineseSimplified {
			get;
			private set;
		}
		public string ChineseTraditional {
			get;
			private set;
		}
		public string German {
			get;
			private set;
		}
		public string Italian {
			get;
			private set;
		}
		public string Spanish {
			get;
			private set;
		}
		public string French {
			get;
			private set;
		}
		public string Indonesian {
			get;
			private set;
		}
		public string Portuguese {
			get;
			private set;
		}
		public string Vietnamese {
			get;
			private set;
		}
		public string Turkish {
			get;
			private set;
		}
		public string Thai {
			get;
			private set;
		}
		public string Russian {
			get;
			private set;
		}
		public string Hindi {
			get;
			private set;
		}
		
		/// <summary>
		/// Each enum member maps to the property of the same name. A value with no case in the
		/// switch falls through to the English column below.
		/// </summary>
		public string GetStringByLanguage(SUPPORTED_LANGUAGE_TYPE _langugeType)
		{
			switch( _langugeType ) {
				case SUPPORTED_LANGUAGE_TYPE.Korean:            return Korean;
				case SUPPORTED_LANGUAGE_TYPE.English:           return English;
				case SUPPORTED_LANGUAGE_TYPE.Japanese:          return Japanese;
				case SUPPORTED_LANGUAGE_TYPE.ChineseSimplified: return ChineseSimplified;
				case SUPPORTED_LANGUAGE_TYPE.ChineseTraditional: return ChineseTraditional;
				case SUPPORTED_LANGUAGE_TYPE.German:            return German;
				case SUPPORTED_LANGUAGE_TYPE.Italian:           return Italian;
				case SUPPORTED_LANGUAGE_TYPE.Spanish:           return Spanish;
				case SUPPORTED_LANGUAGE_TYPE.French:            return French;
				case SUPPORTED_LANGUAGE_TYPE.Indonesian:        return Indonesian;
				case SUPPORTED_LANGUAGE_TYPE.Portuguese:        return Portuguese;
				case SUPPORTED_LANGUAGE_TYPE.Vietnamese:        return Vietnamese;
				case SUPPORTED_LANGUAGE_TYPE.Turkish:           return Turkish;
				case SUPPORTED_LANGUAGE_TYPE.Thai:              return Thai;
				case SUPPORTED_LANGUAGE_TYPE.Russian:           return Russian;
				case SUPPORTED_LANGUAGE_TYPE.Hindi:             return Hindi;

			}
			// Reached only for language values that have no case above.
			return English;
		}
	}
}

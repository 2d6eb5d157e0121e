/*
 * Loads localized display strings into the shared LocalizationManager. Setup clears it and
 * registers either every SUPPORTED_LANGUAGE_TYPE or only the target one. It then selects the
 * target and loads the TIP and EARLY_UI sheets bundled under Resources. SetDataFromCSVString
 * parses a sheet with the inherited CSV loader, then adds each row's text for each registered
 * language under the sheet's category. Setup must run first, because m_languageListToLoad stays
 * null until it does.
 */
namespace tangent.tomrun.data {
	public class DisplayStringManager : CSV2Class<DisplayStringCSV>
	{
		public DisplayStringManager()
		{
			
		}
		
		public static DisplayStringManager Instance {
			get { 
				if( s_objSingleton == null ) {
					s_objSingleton = new DisplayStringManager();
				}
				return s_objSingleton;
			}
		}
		
		public DisplayStringDataLoader[] EarlyLoaderList {
			get {
				return m_earlyLoaderList;
			}
		}

		public void Setup(string _targetLanguage, bool _loadAllLanguage) {
			
			tangent.gamelib.localization.LocalizationManager.Instance.Clear();
			// _targetLanguage must be an enum value such as "English". Otherwise Enum.Parse
			// throws, after the localization manager has already been cleared.
			SUPPORTED_LANGUAGE_TYPE targetLanguageType = (SUPPORTED_LANGUAGE_TYPE)System.Enum.Parse(typeof(SUPPORTED_LANGUAGE_TYPE), _targetLanguage);
			
			// load all language
			if( _loadAllLanguage ) {
				System.Array supportedLanguageArray = System.Enum.GetValues(typeof(SUPPORTED_LANGUAGE_TYPE));
				
				m_languageListToLoad = new SUPPORTED_LANGUAGE_TYPE[supportedLanguageArray.Length];
				for (int i = 0; i < supportedLanguageArray.Length; i++) {
					SUPPORTED_LANGUAGE_TYPE eachLanguageType = (SUPPORTED_LANGUAGE_TYPE)supportedLanguageArray.GetValue(i);
					m_languageListToLoad[i] = eachLanguageType;
					tangent.gamelib.localization.LocalizationManager.Instance.AddLanguage( eachLanguageType.ToString() );
				}
			}
			// load only target language
			else {
				tangent.gamelib.localization.LocalizationManager.Instance.AddLanguage( targetLanguageType.ToString() );
				m_languageListToLoad = new SUPPORTED_LANGUAGE_TYPE[1];
				m_languageListToLoad[0] = targetLanguageType;
			}
			
			// set early language
			tangent.gamelib.localization.LocalizationManager.Instance.SetLanguage( _targetLanguage );
			
			// set all early data
			foreach( var each in m_earlyLoaderList ) {
				int nDataGid = (int)each.DataGid;
				
				// The asset is looked up by the sheet's integer ID under "StringData/". A missing
				// asset leaves objTextAsset null, and the next line throws.
				UnityEngine.TextAsset objTextAsset = UnityEngine.Resources.Load( "StringData/" + nDataGid.ToString() ) as UnityEngine.TextAsset;
				SetDataFromCSVString( each.CategoryType, objTextAsset.text );
			}
		}
			
		public void SetDataFromCSVString( DISPLAYSTRING_CATEGORY_TYPE _categoryType, string strCSV ) {
			tangent.gamelib.localization.LocalizationManager.Instance.AddCategory( _categoryType.ToString() );
			
			Load( strCSV );
			var dataList = All;
			foreach( var eachData in dataList ) {
				// Every loaded language gets one phrase per row. Loading all languages therefore
				// adds rows × languages entries, while loading one adds one per row.
				foreach( var eachLanguageType in m_languageListToLoad ) {
					tangent.gamelib.localization.LocalizationManager.Instance.AddTextPhrase( eachLanguageType.ToString(), _categoryType.ToString(), eachData.ID, eachData.GetStringByLanguage(eachLanguageType) );
				}
			}
		}
		
		#region singleton
		static DisplayStringManager s_objSingleton = null;
		private readonly DisplayStringDataLoader[] m_earlyLoaderList = new DisplayStringDataLoader[] {

			new DisplayStringDataLoader( DataGID.StringDataGID.TIP, DISPLAYSTRING_CATEGORY_TYPE.TIP ),

			new DisplayStringDataLoader( DataGID.StringDataGID.EARLY_UI, DISPLAYSTRING_CATEGORY_TYPE.EARLY_UI )
		};
		#endregion singleton
		
		SUPPORTED_LANGUAGE_TYPE[] m_languageListToLoad = null;
	}
}

/*
 * Loads character names in every language from CSV and keeps only the column for the current
 * language. CharacterNameDataCSV receives each row by column name. CharacterNameManager.SetData
 * picks the property whose name equals LocalizationManager.Instance.Language, falling back to
 * English, and stores one CharacterNameData per character ID for GetCharacterName.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;
using tangent.gamelib.localization;

namespace tangent.tomrun.data
{
	public class CharacterNameDataCSV : CSV2ClassBase
	{
		public CharacterNameDataCSV()
		{
		}

		/// <summary>
		/// Column names must equal these property names, and a language column is chosen only when
		/// its name equals the LocalizationManager language name, for instance "Japanese".
		/// </summary>
		public int CharacterID { get; private set; }

		// Name 을 각국 언어로 표시
		public string Korean { get; private set; }
		public string English { get; private set; }
		public string Japanese { get; private set; }
		public string ChineseSimplified { get; private set; }
		public string ChineseTraditional { get; private set; }

		public string German { get; private set; }
		public string Italian { get; private set; }
		public string Spanish { get; private set; }
		public string French { get; private set; }
		public string Indonesian { get; private set; }
		public string Portuguese { get; private set; }
		public string Vietnamese { get; private set; }
		public string Turkish { get; private set; }
		public string Thai { get; private set; }
		public string Russian { get; private set; }
		public string Hindi { get; private set; }
	}

	public class CharacterNameData
	{
		public int CharacterID;
		public string Name;
		
        public CharacterNameData(int nId, string strName)
		{
			CharacterID = nId;
			Name = strName;
		}
	}

    public class CharacterNameManager : DataLoader
	{
		private static CharacterNameManager s_objSingleton = null;
		private Dictionary<int, CharacterNameData > m_CharacterNameDatas;

		private const string DEFAULT_LANGUAGE = "English";

		public CharacterNameManager()
		{

		}

		static public CharacterNameManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new CharacterNameManager();
				}
				return s_objSingleton;
			}
		}

		/// <summary>
		/// Clear keeps the dictionary, so lookups afterward return null instead of throwing.
		/// </summary>
		public void DataClear()
		{
			if (m_CharacterNameDatas != null)
				 m_CharacterNameDatas.Clear();
		}
        		
		public void SetData(string strCSV)
		{
			Debug.Log("Character Name Loaded : " + strCSV);

			CSV2Class<CharacterNameDataCSV> objCSV = new CSV2Class<CharacterNameDataCSV>();
			objCSV.Load(strCSV);
			List<CharacterNameDataCSV> listCharacterNameDataCSV = objCSV.All;

			// An empty CSV leaves the previous dictionary in place, or null if none was built.
			if (listCharacterNameDataCSV.Count > 0)
			{
				PropertyInfo pi = typeof(CharacterNameDataCSV).GetProperty(LocalizationManager.Instance.Language, BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);
				if (pi == null)
				{
					Debug.Log("There's no available string data for system language : " + LocalizationManager.Instance.Language);
					pi = typeof(CharacterNameDataCSV).GetProperty(DEFAULT_LANGUAGE, BindingFlags.FlattenHierarchy | BindingFlags.Instance | BindingFlags.Public);
				}

				if (pi == null)
				{
					// there must be at least English(or the default) column...
					Debug.LogError("There's no available string data for default language : " + DEFAULT_LANGUAGE);
					Debug.Break();
				}

				m_CharacterNameDatas = new Dictionary<int, CharacterNameData>();
				foreach (CharacterNameDataCSV characterNameDataCSV in listCharacterNameDataCSV)
				{
					// A blank cell gives an empty name; a language column absent from the CSV
					// leaves null.
					CharacterNameData characterNameData = new CharacterNameData(characterNameDataCSV.CharacterID, pi.GetValue(characterNameDataCSV, null) as string);
						// A repeated CharacterID overwrites the earlier row, so the last row wins.
						m_CharacterNameDatas[characterNameData.CharacterID] = characterNameData;
				}
			}
		}


		/// <summary>
		/// Returns null for an unknown ID; the dictionary must already have been built by SetData,
		/// because it is null before then.
		/// </summary>
		public string GetCharacterName(int nId)
		{
			if (m_CharacterNameDatas.ContainsKey(nId))
			{
				return m_CharacterNameDatas[nId].Name;
			}

			return null;
		}
	}
}

/*
 * Keeps one int in memory and persists it under its key, both to PlayerPrefs and to SharedData's
 * local data. The value comes from SharedData during a cloud load and from PlayerPrefs otherwise,
 * with the default used for a missing key.
 */
using UnityEngine;


namespace tangent.tomrun.data
{
	public class PlayerPrefsInteger : PlayerPrefsContainer
	{
		int m_nValue;
		int m_nScrambleDelta;

		/// <summary>
		/// Each path ends in SetValue, which marks the container dirty. The manager writes it at
		/// once only while updates are allowed.
		/// </summary>
		PlayerPrefsInteger( string strKey, int nDefaultValue )
		{
			m_strKey = strKey;
            if (SharedData.Instance.isCloudLoad)
            {
                if (SharedData.Instance.GetLocalDataKey(strKey) != null)
                {
                    // Cloud values are converted with Convert.ToInt32, whatever object type
                    // SharedData holds.
                    SetValue(System.Convert.ToInt32(SharedData.Instance.GetLocalDataKey(strKey)));
                }
                else
                {
                    SetValue(nDefaultValue);
                }
            }
            else
            {
                if (PlayerPrefsManager.Instance.HasKey( strKey ) == false)
                {
                    SetValue( nDefaultValue );
                }
                else
                {
                    // GetInt parses the text that SetInt wrote, because the manager stores ints as
                    // strings.
                    SetValue( PlayerPrefsManager.Instance.GetInt( strKey ) );
                }
            }
		} // PlayerPrefsInteger end...

		/// <summary>
		/// The only way to build one. Registering the container lets SaveAllForce reach it.
		/// </summary>
		public static PlayerPrefsInteger Create(string strKey, int nDefaultValue)
		{
			PlayerPrefsInteger objContainer = new PlayerPrefsInteger( strKey, nDefaultValue );
			PlayerPrefsManager.Instance.AddPlayerPrefsContainer( objContainer );
			return objContainer;
		} // Create end...

		public void SetValue(int nValue)
		{
			m_nValue = nValue;
			SaveToPlayerPrefs();
		}

		public int Value
		{
			get { return m_nValue; }
		}

		public override void SetPlayerPrefsValue()
		{
			// Unchanged values are skipped, even during a forced save.
			if( IsDirty == false )
			{
				return;
			}

            SharedData.Instance.SetLocalData(m_strKey, Value);
			PlayerPrefsManager.Instance.SetInt( m_strKey, Value );

			ResetDirty();
		} // SetPlayerPrefsValue end...
	} // class PlayerPrefsInteger end...
}

/*
 * Keeps one string in memory and persists it under its key, both to PlayerPrefs and to
 * SharedData's local data. The value comes from SharedData during a cloud load and from
 * PlayerPrefs otherwise, with the default used when the key is missing.
 */
using UnityEngine;


namespace tangent.tomrun.data
{
	public class PlayerPrefsString : PlayerPrefsContainer
	{
		string m_strValue;

		/// <summary>
		/// SetValue marks the container dirty. The manager writes it right away only while updates
		/// are allowed.
		/// </summary>
		PlayerPrefsString(string strKey, string strDefaultValue)
		{
			m_strKey = strKey;
            if (SharedData.Instance.isCloudLoad)
            {
                if (SharedData.Instance.GetLocalDataKey(strKey) != null)
                {
                    // The cloud entry is an object, and ToString turns it into the stored text.
                    SetValue(SharedData.Instance.GetLocalDataKey(strKey).ToString());
                }
                else
                {
                    SetValue(strDefaultValue);
                }
                // Removes this key's cloud entry once the container holds its value. The other
                // container types shown here keep theirs.
                SharedData.Instance.RemoveLocalDataKey(strKey);
            }
            else
            {
                if (PlayerPrefsManager.Instance.HasKey(strKey) == false)
                {
                    SetValue(strDefaultValue);
                }
                else
                {
                    SetValue(PlayerPrefsManager.Instance.GetString(strKey));

                }
            }
		} // PlayerPrefsString end...

		/// <summary>
		/// The constructor is private, so this is the only way to build one. Registering the
		/// container lets forced saves reach it.
		/// </summary>
		public static PlayerPrefsString Create(string strKey, string strDefaultValue)
		{
			PlayerPrefsString objContainer = new PlayerPrefsString( strKey, strDefaultValue );
			PlayerPrefsManager.Instance.AddPlayerPrefsContainer( objContainer );
			return objContainer;
		} // Create end...

		public void SetValue(string strValue)
		{
			m_strValue = strValue;
			SaveToPlayerPrefs();
		}

		public string Value
		{
			get { return m_strValue; }
		}

		public override void SetPlayerPrefsValue()
		{
			// Unchanged values are skipped, even during a forced save.
			if (IsDirty == false)
			{
				return;
			} // if end...

            SharedData.Instance.SetLocalData(m_strKey, Value);
            PlayerPrefsManager.Instance.SetString(m_strKey, Value);
		

			ResetDirty();
		} // SetPlayerPrefsValue end...
}
}

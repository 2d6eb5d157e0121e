/*
 * Keeps one long in memory and persists it under its key, both to PlayerPrefs as decimal text and
 * to SharedData's local data. The value comes from SharedData during a cloud load and from
 * PlayerPrefs otherwise, with the default used when the key is missing.
 */
using UnityEngine;


namespace tangent.tomrun.data
{
	public class PlayerPrefsLong : PlayerPrefsContainer
	{
		long m_lValue;

		/// <summary>
		/// SetValue marks the container dirty. The manager writes it right away only while updates
		/// are allowed.
		/// </summary>
		PlayerPrefsLong(string strKey, long lDefaultValue)
		{
			m_strKey = strKey;
            if (SharedData.Instance.isCloudLoad)
            {
                if (SharedData.Instance.GetLocalDataKey(strKey) != null)
                {
                    // Cloud values are converted with Convert.ToInt64.
                    SetValue(System.Convert.ToInt64(SharedData.Instance.GetLocalDataKey(strKey)));
                }
                else
                {
                    SetValue(lDefaultValue);
                }
            }
            else
            {
                if (PlayerPrefsManager.Instance.HasKey(strKey) == false)
                {
                    SetValue(lDefaultValue);
                }
                else
                {
                    // Stored as text because PlayerPrefs ints are 32-bit. A score above 2147483647
                    // still round-trips through long.Parse.
                    SetValue(long.Parse(PlayerPrefsManager.Instance.GetString(strKey)));

                }
            }
		} // PlayerPrefsLong end...

		/// <summary>
		/// The constructor is private, so this is the only way to build one. Registering the
		/// container lets forced saves reach it.
		/// </summary>
		public static PlayerPrefsLong Create(string strKey, long lDefaultValue)
		{
			PlayerPrefsLong objContainer = new PlayerPrefsLong( strKey, lDefaultValue );
			PlayerPrefsManager.Instance.AddPlayerPrefsContainer( objContainer );
			return objContainer;
		} // Create end...

		public void SetValue(long lValue)
		{
			m_lValue = lValue;
			SaveToPlayerPrefs();
		}

		public long Value
		{
			get { return m_lValue; }
		}

		public override void SetPlayerPrefsValue()
		{
			// Unchanged values are skipped, even during a forced save.
			if (IsDirty == false)
			{
				return;
			}

            SharedData.Instance.SetLocalData(m_strKey, Value);
            PlayerPrefsManager.Instance.SetString(m_strKey, Value.ToString());

			ResetDirty();
		} // SetPlayerPrefsValue end...
	} // class PlayerPrefsLong end...
}

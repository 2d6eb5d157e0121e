/*
 * Keeps one DateTime in memory and persists it under its key, both as PlayerPrefs text and in
 * SharedData's local data. The container reads from SharedData while a cloud load is in progress
 * and from PlayerPrefs otherwise. It uses the default when the key is absent.
 */
using UnityEngine;


namespace tangent.tomrun.data
{
	public class PlayerPrefsDateTime : PlayerPrefsContainer
	{
		System.DateTime m_dtValue;

		/// <summary>
		/// Every path ends in SetValue, which marks the container dirty and asks the manager to
		/// save. The write happens only while the manager allows updates; otherwise it waits for a
		/// forced save.
		/// </summary>
		PlayerPrefsDateTime(string strKey, System.DateTime dtDefaultValue)
		{
			m_strKey = strKey;
            if (SharedData.Instance.isCloudLoad)
            {
                if (SharedData.Instance.GetLocalDataKey( strKey ) != null) {
                    // Cloud data is converted with Convert.ToDateTime rather than read in the
                    // binary form used in PlayerPrefs.
                    SetValue(System.Convert.ToDateTime(SharedData.Instance.GetLocalDataKey(strKey)));
                }
                else
                {
                    SetValue(dtDefaultValue);
                }
            }
            else
            {
                if (PlayerPrefsManager.Instance.HasKey( strKey ) == false)
                {
                    SetValue( dtDefaultValue );
                }
                else
                {
                    string strValue = PlayerPrefsManager.Instance.GetString( strKey );
                    // PlayerPrefs holds the 64-bit ToBinary number as text. FromBinary restores
                    // it, including its DateTimeKind.
                    SetValue( System.DateTime.FromBinary( System.Convert.ToInt64( strValue ) ) );
                }
            }
		} // PlayerPrefsDateTime end...

		/// <summary>
		/// Registers the container so forced saves include it. The constructor is private, so
		/// Create is the only way to build one.
		/// </summary>
		public static PlayerPrefsDateTime Create(string strKey, System.DateTime dtDefaultValue)
		{
			PlayerPrefsDateTime objPlayerPrefsDateTime = new PlayerPrefsDateTime( strKey, dtDefaultValue );
			PlayerPrefsManager.Instance.AddPlayerPrefsContainer( objPlayerPrefsDateTime );
			return objPlayerPrefsDateTime;
		} // Create end...

		public void SetValue(System.DateTime dtValue)
		{
			m_dtValue = dtValue;
			SaveToPlayerPrefs();
		}

		public System.DateTime Value
		{
			get { return m_dtValue; }
		}

		public override void SetPlayerPrefsValue()
		{
			// A clean container writes nothing, so a forced save of all containers writes only
			// changed values.
			if (IsDirty == false)
			{
				return;
			}

			string strValue = Value.ToBinary().ToString();

            SharedData.Instance.SetLocalData(m_strKey, Value);

			// Written after the SharedData copy. Dirty is cleared only after both writes.
			PlayerPrefsManager.Instance.SetString( m_strKey, strValue );

			ResetDirty();
		} // SetPlayerPrefsValue end...
	} // class PlayerPrefsDateTime end...
}

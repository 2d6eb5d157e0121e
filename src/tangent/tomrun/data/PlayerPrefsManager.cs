using UnityEngine;
using System.Collections.Generic;

using System.IO;
using System.Text;
using tangent.tomrun.constant;

namespace tangent.tomrun.data
{
	/// <summary>
	/// Owns every created container and controls whether value changes are written at once or
	/// deferred.
	/// </summary>
	public class PlayerPrefsManager
	{
		List<PlayerPrefsContainer> m_listPlayerPrefsContainer;

		// 시작 시점에 PlayerPrefs에서 읽은 값으로 컨테이너들을 초기화 할 때는 false로
		// PlayerPrefs에 값을 업데이트 할 때는 true가 되도록 한다.
		bool m_bAllow_UpdatePlayerPrefs;

		private static PlayerPrefsManager s_objSingleton = null;

		PlayerPrefsInteger m_ppnFirstRun;

		// PlayerPrefs를 업데이트 하도록 플로 그 업데이트를 거친 후 모든 컨테이너의 값을 OnApplicationPause 이벤트 시점에 강제로 PlayerPrefs로 업데이트 하기.

		private PlayerPrefsManager()
		{
			m_listPlayerPrefsContainer = new List<PlayerPrefsContainer>();
			Allow_UpdatePlayerPrefs( );
		}

		public static PlayerPrefsManager Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new PlayerPrefsManager();
				}
				return s_objSingleton;
			}
		} // Instance end...

		public bool HasKey(string strKey)
		{
			return PlayerPrefs.HasKey( strKey );
		}

		public void SetString(string strKey, string strValue)
		{
			PlayerPrefs.SetString( strKey, strValue );
		}

		public string GetString(string strKey)
		{
			return PlayerPrefs.GetString( strKey );
		}

		public void SetInt(string strKey, int nValue)
		{
			// Ints are kept as strings, so GetInt must parse and keys written by
			// PlayerPrefs.SetInt would not read back.
			SetString( strKey, nValue.ToString() );
		}

		public int GetInt(string strKey)
		{
			int nValue = int.Parse(GetString( strKey ));
			return nValue;
		}

		public bool GetBool(string strKey)
		{
			// Any nonzero stored integer reads as true.
			return System.Convert.ToBoolean(GetInt(strKey));
		}

		public void CheckFirst()
		{
			m_ppnFirstRun = PlayerPrefsInteger.Create( "FirstRun", PlayerPrefsValue.FALSE );

			if(m_ppnFirstRun.Value == PlayerPrefsValue.FALSE )
			{
				// Wipes every preference on first launch, including values other containers have
				// already written.
				PlayerPrefs.DeleteAll();
				PlayerPrefs.Save();

				m_ppnFirstRun.SetValue( PlayerPrefsValue.TRUE );
				Debug.LogError("First Run!!!");
			}
		}

		public void Load()
		{

		}

		public void AddPlayerPrefsContainer(PlayerPrefsContainer objContainer)
		{
			m_listPlayerPrefsContainer.Add( objContainer );
		} // AddPlayerPrefsContainer end...

		public void SaveOne(PlayerPrefsContainer objContainer)
		{
			// While writes are inhibited, changes stay dirty in memory until
			// Allow_UpdatePlayerPrefs or SaveAllForce writes them.
			if (IsAllow_UpdatePlayerPrefs == true)
			{
				objContainer.SetPlayerPrefsValue();
				PlayerPrefs.Save();
			}
		} // SaveOne end...

		// 이 메서드가 호출되었다는 것은 PlayerPrefs에 컨테이너들의 강제로 업데이트 하겠다는 뜻이다.
		// PlayerPrefsManager의 메서드만 알고 있고 PlayerPrefsContainer 컨테이너의 업데이트는 관리하지 않기에
		// PlayerPrefsContainer 컨테이너의 isDirty 여부를 체크하지 않는다.
		public void SaveAllForce()
		{
			foreach( PlayerPrefsContainer objContainer in m_listPlayerPrefsContainer )
			{
				// Each container still writes only when dirty, so clean values are not rewritten.
				objContainer.SetPlayerPrefsValue();
			} // foreach end...

			PlayerPrefs.Save();
		} // SaveAllForce end...

		bool IsAllow_UpdatePlayerPrefs
		{
			get
			{
				return m_bAllow_UpdatePlayerPrefs;
			} // get end...
		} // IsAllow_UpdatePlayerPrefs end...

		public void Inhibit_UpdatePlayerPrefs()
		{
			m_bAllow_UpdatePlayerPrefs = false;
		} // Inhibit_UpdatePlayerPrefs end...

		/// <summary>
		/// Re-enables immediate writes and by default flushes everything left pending while they
		/// were blocked.
		/// </summary>
		public void Allow_UpdatePlayerPrefs(bool bFlush = true)
		{
			m_bAllow_UpdatePlayerPrefs = true;
			if(bFlush)
			{
				SaveAllForce();
			}
		}
	} // class PlayerPrefsManager end...
}

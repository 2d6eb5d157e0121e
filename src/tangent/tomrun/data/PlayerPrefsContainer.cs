using UnityEngine;


namespace tangent.tomrun.data
{
	/// <summary>
	/// A typed value bound to one preference key. Setters mark it dirty and ask the manager to
	/// write it.
	/// </summary>
	public abstract class PlayerPrefsContainer
	{
		protected string m_strKey;

		// PlayerPrefs에 저장될 수 있도록 PlayerPrefs에서 실제 사용하는 타입을 이용한 PlayerPrefs에 쓰이는 값을 갱신한다.
		public abstract void SetPlayerPrefsValue();

		bool m_bDirty = false;
		protected bool IsDirty
		{
			get { return m_bDirty; }
		}

		void SetDirty()
		{
			m_bDirty = true;
		}

		protected void ResetDirty()
		{
			m_bDirty = false;
		}

		/// <summary>
		/// Marked dirty first, so if the manager is blocking writes the value is still written on
		/// the next forced save.
		/// </summary>
		protected void SaveToPlayerPrefs()
		{
			SetDirty();
			PlayerPrefsManager.Instance.SaveOne( this );
		}
	} // class PlayerPrefsContainer end...
}

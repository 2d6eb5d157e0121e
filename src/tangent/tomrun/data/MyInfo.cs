/*
 * Holds the player's saved choices and top score: user ID, character and costume, vehicle,
 * equipped dog toy. Each value lives in its own PlayerPrefs container behind a lazily built
 * singleton. Construction loads the stored values. A character/costume pair or a vehicle that the
 * inventories no longer report as owned falls back to the defaults. Each Change method stores the
 * new value first and then raises its event, so listeners read the new state. SetMyTopScore keeps
 * only increases and tells the task manager about them.
 */
using tangent.tomrun.item;
using tangent.tomrun.constant;
using UnityEngine;

namespace tangent.tomrun.data
{
	public class MyInfo
	{
		public delegate void OnCharacterChanged();
		public delegate void OnVehicleChanged();
		public delegate void OnToyChanged();

		/// <summary>
		/// Raised after the new IDs are stored, with no arguments. Listeners read the values
		/// through this class.
		/// </summary>
		public event OnCharacterChanged m_onCharacterChanged;
		public event OnVehicleChanged m_onVehicleChanged;
		public event OnToyChanged m_onToyChanged;

		private PlayerPrefsString m_ppsUserID;
		private PlayerPrefsInteger m_ppnCurrentCharacterID;
		private PlayerPrefsInteger m_ppnCurrentCostumeID;
		private PlayerPrefsInteger m_ppnCurrentVehicleID;
		private VehicleState m_objCurrentVehicleState;
		private PlayerPrefsLong m_pplMyTopScore;
		private PlayerPrefsInteger m_ppnCurrentDogtoyID;

		private const string SK = "YOUR_SECRET_KEY";
		private static MyInfo s_objSingleton = null;

		private MyInfo()
		{
			// CreateUserId runs on every construction, because the default argument is evaluated
			// before the container checks for a stored ID. A stored ID still takes precedence.
			m_ppsUserID = PlayerPrefsString.Create( "UserID", CreateUserId() );
			m_ppnCurrentCharacterID = PlayerPrefsInteger.Create("CharacterID", PlayerPrefsValue.DEFAULT_CHARACTER_ID );
			m_ppnCurrentCostumeID = PlayerPrefsInteger.Create("CostumeID", PlayerPrefsValue.DEFAULT_COSTUME_ID);
			m_ppnCurrentVehicleID = PlayerPrefsInteger.Create("VehicleID", PlayerPrefsValue.DEFAULT_VEHICLE_ID);
			m_pplMyTopScore = PlayerPrefsLong.Create("MyTopScore", PlayerPrefsValue.DEFAULT_MY_TOP_SCORE);
			m_ppnCurrentDogtoyID = PlayerPrefsInteger.Create("EquipBoneID", (int)ITEM_PREDEFINED_ID.T_DOGTOY_BONE);

			// Costume ownership is checked per character, so both IDs are reset together.
			if(CharacterInventory.Instance.HasCostume(m_ppnCurrentCharacterID.Value, m_ppnCurrentCostumeID.Value) == false )
			{
				m_ppnCurrentCharacterID.SetValue( PlayerPrefsValue.DEFAULT_CHARACTER_ID );
				m_ppnCurrentCostumeID.SetValue( PlayerPrefsValue.DEFAULT_COSTUME_ID );
			}

			if(VehicleInventory.Instance.HasVehicle( m_ppnCurrentVehicleID.Value ) == false)
			{
				m_ppnCurrentVehicleID.SetValue( PlayerPrefsValue.DEFAULT_VEHICLE_ID );
			}
		}

		/// <summary>
		/// Built on first use. The constructor reads CharacterInventory and VehicleInventory, so
		/// both must be ready by then.
		/// </summary>
		public static MyInfo Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new MyInfo();
				}
				return s_objSingleton;
			}
		}

		/// <summary>
		/// Drops the singleton so the next Instance reloads from storage. References already held
		/// keep the old object.
		/// </summary>
		public void DataClear()
		{
			s_objSingleton = null;
		}
		public string UserID
		{
			get
			{
				return m_ppsUserID.Value;
			}
		}

		public int CurrentCharacterID
		{
			get
			{
				return m_ppnCurrentCharacterID.Value;
			}
		}

		public int CurrentCostumeID
		{
			get
			{
				return m_ppnCurrentCostumeID.Value;
			}
		}

		public int CurrentVehicleID
		{
			get
			{
				return m_ppnCurrentVehicleID.Value;
			}
		}

		/// <summary>
		/// Looked up once and cached. ChangeVehicle refreshes the cache, so it stays in step with
		/// the stored vehicle ID.
		/// </summary>
		public VehicleState CurrentVehicleState
		{
			get
			{
				if(m_objCurrentVehicleState == null )
				{
					m_objCurrentVehicleState = VehicleInventory.Instance.GetVehicleState(m_ppnCurrentVehicleID.Value);
				}
				return m_objCurrentVehicleState;
			}

		}

		public long MyTopScore
		{
			get
			{
				return m_pplMyTopScore.Value;
			}
		}

		public int CurrentDogtoyID
		{
			get
			{
				return m_ppnCurrentDogtoyID.Value;
			}
		}

		//기본 캐릭터, 코스튬으로 변경
		public void ChangeCharacterDefault()
		{
			ChangeCharacter(PlayerPrefsValue.DEFAULT_CHARACTER_ID, PlayerPrefsValue.DEFAULT_COSTUME_ID);
		}

		/// <summary>
		/// Both IDs are written before the event fires, so a listener never sees a half-changed
		/// pair.
		/// </summary>
		public void ChangeCharacter(int nCharacterID, int nCostumeID)
		{
			m_ppnCurrentCharacterID.SetValue(nCharacterID);
			m_ppnCurrentCostumeID.SetValue(nCostumeID);

			if (m_onCharacterChanged != null)
			{
				m_onCharacterChanged();
			}
		}

		public void ChangeVehicle(int nVehicleID)
		{
			m_ppnCurrentVehicleID.SetValue(nVehicleID);
			// Refreshes the cached state before notifying, so CurrentVehicleState matches the new
			// ID.
			m_objCurrentVehicleState = VehicleInventory.Instance.GetVehicleState(m_ppnCurrentVehicleID.Value);

			if (m_onVehicleChanged != null)
			{
				m_onVehicleChanged();
			}
		}
		public void ChangeDogtoy(int nDogtoyID)
		{
			m_ppnCurrentDogtoyID.SetValue(nDogtoyID);

			if (m_onToyChanged != null)
			{
				m_onToyChanged();
			}
		}
		/// <summary>
		/// Only a strictly higher score is kept. With a top score of 500, a score of 500 returns
		/// false and raises no task event, while 501 is stored and returns true.
		/// </summary>
		public bool SetMyTopScore(long lScore)
		{
			if (MyTopScore < lScore)
			{
				m_pplMyTopScore.SetValue(lScore);
				UserTaskManager.Instance.OnBreakMyTopScore();

				return true;
			}

			return false;
		}

		private string CreateUserId()
		{
			string id = string.Empty;

			AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
			AndroidJavaObject contentResolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");
			AndroidJavaClass secure = new AndroidJavaClass("android.provider.Settings$Secure");
			id = secure.CallStatic<string>("getString", contentResolver, "android_id");
			// Keeps the last 12 characters of the Android ID.
			return id.Substring(id.Length-12);
		}
	}
}

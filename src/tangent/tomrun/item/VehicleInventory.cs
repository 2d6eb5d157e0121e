using System.Collections.Generic;
using System.Linq;
using tangent.tomrun.data;
using LitJson;

namespace tangent.tomrun.item
{
	/// <summary>
	/// Owned vehicles with their owned and switched-on options, saved as a JSON string in PlayerPrefs.
	/// </summary>
	public class VehicleInventory
	{
		private PlayerPrefsString m_ppsVehicleList;//! 보유 탈것, 옵션 리스트(json 스트링)
		private Dictionary<int, VehicleState> m_dicVehicleState = new Dictionary<int, VehicleState>();

		public delegate void ON_OBTAIN_WING(int nVehicleID, bool bReadd);
		public static event ON_OBTAIN_WING Event_OnObtainWing;

		private static VehicleInventory s_objSingleton = null;
		public static VehicleInventory Instance
		{
			get
			{
				if (s_objSingleton == null)
				{
					s_objSingleton = new VehicleInventory();
				}
				return s_objSingleton;
			}
		}

		public VehicleInventory()
		{
			// Vehicle 0 with its option 0 on is added first, so the default saved JSON always includes it.
			SetOption(0, 0, true);
			m_ppsVehicleList = PlayerPrefsString.Create("VehicleList", CreateVehicleListJsonString());

			foreach (VehicleItemJsonObj objVehicle in JsonMapper.ToObject<VehicleItemListJsonObj>(m_ppsVehicleList.Value).VehicleList)
			{
				foreach (int nOptionIndex in objVehicle.OptionList)
				{
					SetOption(objVehicle.ID, nOptionIndex, objVehicle.ActiveOptionList.Contains(nOptionIndex));
				}
			}
		}

		/// <summary>
		/// Drops the singleton and all subscribers; the next Instance reloads from PlayerPrefs.
		/// </summary>
		public void DataClear()
		{
			Event_OnObtainWing = null;
			s_objSingleton = null;
		}

		public bool HasVehicle(int _vehicleID)
		{
			return m_dicVehicleState.ContainsKey(_vehicleID);
		}

		/// <summary>
		/// Returns null for a vehicle that isn't owned.
		/// </summary>
		public VehicleState GetVehicleState(int _vehicleID)
		{
			VehicleState objState;
			m_dicVehicleState.TryGetValue(_vehicleID, out objState);
			return objState;
		}

		/// <summary>
		/// Gives a vehicle option (0 = the vehicle itself), switched on. Event_OnObtainWing reports an already owned
		/// vehicle as re-added.
		/// </summary>
		public void AddVehicle(int _vehicleID, int _optionIndex = 0)
		{
			bool bReadd = HasVehicle(_vehicleID);
			SetOption(_vehicleID, _optionIndex, true);
			m_ppsVehicleList.SetValue(CreateVehicleListJsonString());

			if (Event_OnObtainWing != null)
			{
				Event_OnObtainWing(_vehicleID, bReadd);
			}
		}

		/// <summary>
		/// Only an owned option is switched.
		/// </summary>
		public void SetVehicleOptionActive(int _vehicleID, int _optionIndex, bool _bActive)
		{
			VehicleState objState = GetVehicleState(_vehicleID);
			if (objState != null && objState.HasOption(_optionIndex))
			{
				SetOption(_vehicleID, _optionIndex, _bActive);
				m_ppsVehicleList.SetValue(CreateVehicleListJsonString());
			}
		}

		private void SetOption(int _vehicleID, int _optionIndex, bool _bActive)
		{
			if (HasVehicle(_vehicleID) == false)
			{
				m_dicVehicleState[_vehicleID] = new VehicleState(_vehicleID);
			}
			m_dicVehicleState[_vehicleID].OptionList[_optionIndex] = _bActive;
		}

		/// <summary>
		/// Writes {"VehicleList":[{"ID":0,"OptionList":[0],"ActiveOptionList":[0]}]}-style JSON.
		/// </summary>
		private string CreateVehicleListJsonString()
		{
			VehicleItemListJsonObj objList = new VehicleItemListJsonObj();
			objList.VehicleList = new List<VehicleItemJsonObj>();
			foreach (KeyValuePair<int, VehicleState> pair in m_dicVehicleState)
			{
				VehicleItemJsonObj objVehicle = new VehicleItemJsonObj();
				objVehicle.ID = pair.Key;
				objVehicle.OptionList = pair.Value.OptionList.Keys.ToList();
				objVehicle.ActiveOptionList = pair.Value.OptionList.Where(option => option.Value).Select(option => option.Key).ToList();
				objList.VehicleList.Add(objVehicle);
			}
			return JsonMapper.ToJson(objList);
		}

		public class VehicleItemListJsonObj
		{
			public List<VehicleItemJsonObj> VehicleList { get; set; }
		}

		public class VehicleItemJsonObj
		{
			public int ID { get; set; }
			public List<int> OptionList { get; set; }
			public List<int> ActiveOptionList { get; set; }
		}
	}
}

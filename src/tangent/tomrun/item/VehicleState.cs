using System.Collections.Generic;
using tangent.tomrun.data;

namespace tangent.tomrun.item
{
	/// <summary>
	/// An owned vehicle's options (0 = the vehicle itself) and which of them are switched on.
	/// </summary>
	public class VehicleState
	{
		private readonly int m_vehicleID;
		private Dictionary<int, bool> m_dicOptionActive = new Dictionary<int, bool>();

		public VehicleState(int _vehicleID)
		{
			m_vehicleID = _vehicleID;
		}

		public bool HasOption(int _optionIndex)
		{
			return m_dicOptionActive.ContainsKey(_optionIndex);
		}

		public bool IsOptionActivated(int _optionIndex)
		{
			bool bActive;
			return m_dicOptionActive.TryGetValue(_optionIndex, out bActive) && bActive;
		}

		/// <summary>
		/// The vehicle table keeps one option row per vehicle; its skill counts while any owned option is on.
		/// </summary>
		public HashSet<VehicleSkillType> ActiveSkillList
		{
			get
			{
				HashSet<VehicleSkillType> skillList = new HashSet<VehicleSkillType>();
				VehicleData objVehicleData = VehicleDataManager.Instance.GetVehicleData(m_vehicleID);
				if (objVehicleData != null && m_dicOptionActive.ContainsValue(true) && objVehicleData.GetOption().SkillType != VehicleSkillType.None)
				{
					skillList.Add(objVehicleData.GetOption().SkillType);
				}
				return skillList;
			}
		}

		internal Dictionary<int, bool> OptionList
		{
			get { return m_dicOptionActive; }
		}
	}
}

/*
 * Shows the special power of the vehicle displayed in the vehicle tab and routes option button
 * clicks back to that tab. TabSelectVehicle registers itself through Initialize, calls
 * OnVehicleSelected to store the vehicle's data, and calls OnOptionSelected to redraw. A click
 * goes to the tab's OnChange_DisplayOption, which ends by calling OnOptionSelected again.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.resource;
using tangent.tomrun.item;

namespace tangent.tomrun.ui.lobby.character_setting
{
    public class VehicleOptionList : MonoBehaviour
    {
        public Text i_objVehicleCurrentOptionName;
        public Image i_objVehicleCurrentOptionIcon;

        private TabSelectVehicle m_objTabSelectVehicle;

        private VehicleData m_currentVehicleData;

        public void Initialize(TabSelectVehicle _objTabSelectVehicle)
        {
            m_objTabSelectVehicle = _objTabSelectVehicle;


        }

        public void OnVehicleSelected(int _vehicleID)
        {
            VehicleState vehicleState = VehicleInventory.Instance.GetVehicleState(_vehicleID);
            m_currentVehicleData = VehicleDataManager.Instance.GetVehicleData(_vehicleID);
        }

        /// <summary>
        /// The icon and a "Special Power" label with the skill's enum name appear only when the
        /// stored vehicle's option has a skill other than None. With no vehicle stored, or with no
        /// skill, the icon is hidden and the label cleared.
        /// </summary>
        public void OnOptionSelected(int _index)
        {
            if(m_currentVehicleData != null)
            {
                if(m_currentVehicleData.GetOption().SkillType != VehicleSkillType.None)
                {
                    i_objVehicleCurrentOptionIcon.gameObject.SetActive(true);
                    
                    VehicleSkillType vehicleSkillType = m_currentVehicleData.GetOption().SkillType;
                    i_objVehicleCurrentOptionIcon.sprite = ResourceManager.Instance.GetVehicleSkillIconMini(vehicleSkillType);
                    i_objVehicleCurrentOptionName.text = "Special Power\n" + vehicleSkillType;
                }
                else
                {
                    i_objVehicleCurrentOptionIcon.gameObject.SetActive(false);
                    i_objVehicleCurrentOptionName.text = string.Empty;
                }
                
            }
            else
            {
                i_objVehicleCurrentOptionIcon.gameObject.SetActive(false);
                i_objVehicleCurrentOptionName.text = string.Empty;
            }
        }

        /// <summary>
        /// Ignored until Initialize has set the tab.
        /// </summary>
        public void OnBtnOptionClick(int _index)
        {
            if (m_objTabSelectVehicle != null)
            {
                m_objTabSelectVehicle.OnChange_DisplayOption(_index);
            }
        }
    }
}

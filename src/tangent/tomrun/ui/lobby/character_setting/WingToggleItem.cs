/*
 * Drives one vehicle toggle. SetData stores the VehicleData, loads its portrait from Resources by
 * ID, sets the toggle colors, and turns the toggle on if this is MyInfo's current vehicle.
 * SetStateItem recolors the normal state from isOn, and Select sets isOn directly.
 */
using UnityEngine;
using tangent.tomrun.data;
using UnityEngine.UI;

namespace tangent.tomrun.ui.lobby.character_setting
{
    /// <summary>
    /// 토글시 캐릭터가 교체되므로, 
    /// 클릭하였을 때 MyInfo에 바로 반영되는 케이스를 구현하기 위해 별도 처리 필요.
    /// </summary>
    public class WingToggleItem : MonoBehaviour
    {
        /// <summary>
        /// Gray is for the unselected state; white is for highlighted, pressed and selected.
        /// </summary>
        private static Color32 COLOR_NORMAL = new Color32(150, 150, 150, 255);
        private static Color32 COLOR_SELECT = new Color32(255, 255, 255, 255);
        [SerializeField] private Toggle i_objToggle;
        [SerializeField] private Image i_imgPortrait;
        private VehicleData m_objWingData;

        public VehicleData Data
        {
            get { return m_objWingData; }
        }

        public void SetData(VehicleData objWingData)
        {
            m_objWingData = objWingData;

            // A null entry is still stored, so Data returns null, but nothing on screen changes.
            if(objWingData == null)
            {
                return;
            }

            // Example: ID 3 loads "Sprite/WingPortrait/3"; if that asset is missing,
            // Resources.Load returns null and the portrait is left empty.
            Sprite spritePortrait = Resources.Load<Sprite>("Sprite/WingPortrait/" + objWingData.ID.ToString());
            i_imgPortrait.sprite = spritePortrait;

            ColorBlock colorProperty = i_objToggle.colors;
            colorProperty.normalColor = COLOR_NORMAL;
            colorProperty.highlightedColor = COLOR_SELECT;
            colorProperty.pressedColor = COLOR_SELECT;
            i_objToggle.colors = colorProperty;

            i_objToggle.isOn = Data.ID == MyInfo.Instance.CurrentVehicleID;
        }

        public void SetStateItem()
        {
          
            ColorBlock colorProperty = i_objToggle.colors;
            // SetData always sets the normal color to gray; this makes a toggle that is on white
            // even when it is not hovered.
            colorProperty.normalColor = i_objToggle.isOn ? COLOR_SELECT : COLOR_NORMAL;
            i_objToggle.colors = colorProperty;

            TLog.Log("ToggleSet ID :" + m_objWingData.ID);

        }

        public void Select(bool bSelect)
        {
            i_objToggle.isOn = bSelect;
        }
    }
}

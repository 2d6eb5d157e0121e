/*
 * Shows one selectable character portrait on a toggle, keeping the toggle's normal color bright
 * while it is on and grey while it is off.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.tomrun.data;

namespace tangent.tomrun.ui.lobby.character_setting
{
    public class MainCharacterItem : MonoBehaviour
    {
        private static Color32 COLOR_NORMAL = new Color32(150, 150, 150, 255);
        private static Color32 COLOR_SELECT = new Color32(255, 255, 255, 255);

        [SerializeField]
        private Toggle i_objToggle;

        [SerializeField]
        private Image i_imgPortrait;

        private CharacterData m_objCharacterData;

        public CharacterData Data
        {
            get { return this.m_objCharacterData; }
        }

        public void SetData(CharacterData objCharacterData)
        {
            this.m_objCharacterData = objCharacterData;
            // A null entry is still stored, so Data returns null, but the portrait and toggle are
            // left as they were.
            if (objCharacterData == null)
            {
                return;
            }

            // Loads the sprite from Resources by character ID; if none is found, the portrait is
            // set to null.
            Sprite sprite = Resources.Load<Sprite>("Sprite/CharacterPortrait/" + objCharacterData.CharacterID.ToString());
            this.i_imgPortrait.sprite = sprite;

            // 토글의 깜빡임 효과 상실 되지않도록
            ColorBlock colors = this.i_objToggle.colors;
            colors.normalColor = COLOR_NORMAL;
            colors.highlightedColor = COLOR_SELECT;
            colors.pressedColor = COLOR_SELECT;
            this.i_objToggle.colors = colors;

            // Starts switched on for the character currently in use.
            this.i_objToggle.isOn = (this.Data.CharacterID == MyInfo.Instance.CurrentCharacterID);
        }

        public void SetStateItem()
        {
            // 토글 state 가 변경될때 ( 기존에 있던 background 색상이 제대로 적용되지 않아서 이벤트를 받는 마지막 코드를 했습니다. )
            ColorBlock colors = this.i_objToggle.colors;
            // Only the normal color changes here; the highlighted and pressed colors stay white as
            // set in SetData.
            colors.normalColor = this.i_objToggle.isOn ? COLOR_SELECT : COLOR_NORMAL;
            this.i_objToggle.colors = colors;
        }

        public void Select(bool bSelect)
        {
            this.i_objToggle.isOn = bSelect;
        }
    }
}

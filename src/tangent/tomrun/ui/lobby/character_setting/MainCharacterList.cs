/*
 * Fills this object with one MainCharacterItem per character in CharacterDataManager, and can
 * switch on the item for a given character ID.
 */
using UnityEngine;
using System.Collections.Generic;
using tangent.tomrun.data;

namespace tangent.tomrun.ui.lobby.character_setting
{
    public class MainCharacterList : MonoBehaviour
    {
        // 캐릭터 아이템 프리팹
        public GameObject i_objMainCharacterItem;

        private int m_nSelectedCharacterID;
        private MainCharacterItem m_currentCharacterItem;
        /// <summary>
        /// Items in creation order; SelectCharacterForce searches this list.
        /// </summary>
        private List<MainCharacterItem> m_listItem = new List<MainCharacterItem>();

        /// <summary>
        /// The children are destroyed and m_listItem is cleared, so calling Init again leaves only
        /// the new items in the list.
        /// </summary>
        public void Init()
        {
            Transform tfmRoot = this.transform;

            // 이전에 만들어져있는 리스트를 제거한다.
            gamelib.GameObjectTool.RemoveAllChild(tfmRoot);
            this.m_listItem.Clear();

            // 캐릭터 목록 보이기
            List<CharacterData> objCharacterDataArray = CharacterDataManager.Instance.CharacterDataArray;
            foreach (var char_data in objCharacterDataArray)
            {
                GameObject objItem = GameObject.Instantiate(this.i_objMainCharacterItem);
                MainCharacterItem itemCharacter = objItem.GetComponent<MainCharacterItem>();
                itemCharacter.SetData(char_data);

                // 속성값 초기화
                objItem.SetActive(true);
                // SetParent keeps the world position by default, so local scale and position are
                // reset afterwards to undo the parent's transform.
                objItem.transform.SetParent(tfmRoot);
                objItem.transform.localScale = Vector3.one;
                objItem.transform.localPosition = Vector3.zero;

                this.m_listItem.Add(itemCharacter);
            }
        }

        public void SelectCharacterForce(int nCharacterID)
        {
            // Takes the first item whose character ID matches; with no match it logs a warning and
            // changes nothing.
            MainCharacterItem item = this.m_listItem.Find(characterItem => characterItem.Data.CharacterID == nCharacterID);
            if (item == null)
            {
                TLog.LogWarning("SelectCharacterForce failed");
                return;
            }

            // Setting isOn raises the toggle's value-changed event only when the value actually
            // changes.
            item.Select(true);
        }
    }
}

/*
 * Keeps the set of owned characters, each with its owned costume IDs, and persists it as a JSON
 * string in PlayerPrefs under CharacterList. The constructor seeds character 0 with costume 0,
 * uses that as the stored default, then merges the saved list back through AddCostume without
 * saving or notifying. Later AddCostume and LoseCostume calls rewrite the whole JSON and raise
 * static events; AddCostume also reports counts to UserTaskManager.
 */
using tangent.tomrun.data;
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using LitJson;

namespace tangent.tomrun.item
{
    public class CharacterInventory
    {
        private PlayerPrefsString m_ppstrCharacterList;//! 보유 케릭터, 코스츔 리스트(json 스트링)
        /// <summary>
        /// Character ID to its costume IDs; a character key stays present even after all its
        /// costumes are lost.
        /// </summary>
        private Dictionary<int, HashSet<int>> m_characterCostumeList = new Dictionary<int, HashSet<int>>();

        public delegate void ON_OBTAIN_COSTUME(int nCharacterID, int nCostumeID, bool bReadd);
        public static event ON_OBTAIN_COSTUME Event_OnObtainCostume;

        public delegate void ON_LOSE_COSTUME(int nCharacterID, int nCostumeID);
        public static event ON_LOSE_COSTUME Event_OnLoseCostume;

        private static CharacterInventory s_objSingleton = null;
        public static CharacterInventory Instance
        {
            get
            {
                if (s_objSingleton == null)
                {
                    s_objSingleton = new CharacterInventory();
                }
                return s_objSingleton;
            }
        }

        public CharacterInventory()
        {
            // Seeded with bAddNew false because m_ppstrCharacterList is still null here and saving
            // would fail; the seed also makes the default JSON contain character 0.
            AddCostume(0, 0, false);

            string strCharacterList = CreateCharacterListJsonString();
            m_ppstrCharacterList = PlayerPrefsString.Create("CharacterList", strCharacterList);
            // Loaded entries are added on top of the seed, so character 0 with costume 0 is owned
            // whatever the stored text holds.
            LoadFromPlayerPrefs();

        }

        public void DataClear()
        {
            Event_OnObtainCostume = null;
            Event_OnLoseCostume = null;
            // Static events and the instance are dropped together, so the next Instance call
            // rebuilds from the stored JSON with no old subscribers.
            s_objSingleton = null;
        }

        public bool HasCharacter(int _idCharacter)
        {
            return m_characterCostumeList.ContainsKey(_idCharacter);
        }

        public bool HasCostume(int _idCharacter, int _idCostume)
        {
            if(HasCharacter(_idCharacter))
            {
                return m_characterCostumeList[_idCharacter].Contains(_idCostume);
            }
            return false;
        }

        public int[] GetCharacterIDList()
        {
            int[] arr = new int[m_characterCostumeList.Keys.Count];
            m_characterCostumeList.Keys.CopyTo(arr, 0);

            return arr;
        }

        public int[] GetCostumeIDList(int _idCharacter)
        {
            // Returns null, not an empty array, for a character not owned; HashSet order is not
            // defined, so neither is the array order.
            int[] arr = null;
            if(HasCharacter(_idCharacter))
            {
                HashSet<int> costumeHashSet = m_characterCostumeList[_idCharacter];

                arr = new int[costumeHashSet.Count];
                costumeHashSet.CopyTo(arr);
            }

            return arr;
        }

        //! 인벤토리에 새로 아이템 추가됨
        public void AddCostume(int _idCharacter, int _idCostume, bool bAddNew = true, bool bReadd = false)
        {
            HashSet<int> costumeHashSet = null;

            //! 기존 보유한 캐릭터에 Costume 추가인지
            bool bExistChar = HasCharacter(_idCharacter);
            if(bExistChar)
            {
                //! 이미 리스트에 있는 캐릭터

                //! 획득한 아이템이 Costume인 경우, 캐릭터는 있지만 코스츔만 없는 경우
                costumeHashSet = m_characterCostumeList[_idCharacter];
                // HashSet ignores a duplicate, but with bAddNew the list is still saved and the
                // task report and event still fire.
                costumeHashSet.Add(_idCostume);
            }
            else
            {
                //! 기존 리스트에 없던 캐릭터

                //! 획득한 아이템이 Character인 경우, 코스츔과 함께 새로 획득해서 추가한 경우
                costumeHashSet = new HashSet<int>();
                costumeHashSet.Add(_idCostume);

                m_characterCostumeList[_idCharacter] = costumeHashSet;
            }

            //! 새로운 아이템 획득인 경우 (DB 업데이트와 Event 통지)
            if(bAddNew)
            {
                m_ppstrCharacterList.SetValue(CreateCharacterListJsonString());

                NotifyObtainCostumeCount(bExistChar);

                //! 이벤트 통지
                if (Event_OnObtainCostume != null)
                {
                    Event_OnObtainCostume(_idCharacter, _idCostume, bReadd);
                }
            }
        }

        //! 코스튬 개수 메타정보 갱신 통지
        private void NotifyObtainCostumeCount(bool bExistchar)
        {
            if(bExistchar)
            {
                //! 이미 보유한 캐릭터(의상 추가)인 경우
                UserTaskManager.Instance.OnObtainCostume(1);
            }
            else
            {
                //! 새로운 캐릭터(캐릭터 본체)인 경우
                int nTotalCostumeCount = 0;
                foreach(HashSet<int> costumeHashSet in m_characterCostumeList.Values)
                {
                    // Counts the new character's own costumes too: owning character 0 with {0, 1}
                    // and gaining character 3 with {0} reports 3.
                    nTotalCostumeCount += costumeHashSet.Count;
                }
                UserTaskManager.Instance.OnObtainCharacter(nTotalCostumeCount);
            }
        }

        public void LoseCostume(int nCharacterID, int nCostumeID)
        {
            // The indexer throws KeyNotFoundException for a character not owned; removing an
            // absent costume still saves and raises the event.
            HashSet<int> itemSet = m_characterCostumeList[nCharacterID];
            itemSet.Remove(nCostumeID);
            m_ppstrCharacterList.SetValue(CreateCharacterListJsonString());
            //! 이벤트 통지
            if (Event_OnLoseCostume != null)
            {
                Event_OnLoseCostume(nCharacterID, nCostumeID);
            }
        }

        private void LoadFromPlayerPrefs()
        {
            string strCharacterList = m_ppstrCharacterList.Value;

            // LitJson maps the property names written by CreateCharacterListJsonString onto the
            // nested classes, so both must keep the same names.
            CharacterItemListJsonObj objCharacterItemListJsonObj = LitJson.JsonMapper.ToObject<CharacterItemListJsonObj>(strCharacterList);

            foreach (CharacterItemJsonObj objCharacterItemJsonObj in objCharacterItemListJsonObj.CharacterList)
            {
                foreach (int nCostumeID in objCharacterItemJsonObj.CostumeList)
                {
                    AddCostume(objCharacterItemJsonObj.ID, nCostumeID, false);
                }
            }
        }

        private string CreateCharacterListJsonString()
        {
            //! 스트링 빌더 초기화
            StringBuilder sb = new StringBuilder();

            LitJson.JsonWriter jsonWriter = new LitJson.JsonWriter(sb);

            // For the seeded inventory this writes {"CharacterList":[{"ID":0,"CostumeList":[0]}]}.
            jsonWriter.WriteObjectStart();
            jsonWriter.WritePropertyName("CharacterList");

            jsonWriter.WriteArrayStart();

            foreach (int nCharacterID in m_characterCostumeList.Keys)
            {
                jsonWriter.WriteObjectStart();
                jsonWriter.WritePropertyName("ID");
                jsonWriter.Write(nCharacterID);
                jsonWriter.WritePropertyName("CostumeList");
                jsonWriter.WriteArrayStart();

                HashSet<int> costumeSet = m_characterCostumeList[nCharacterID];
                foreach (int nCostumeID in costumeSet)
                {
                    jsonWriter.Write(nCostumeID);
                }

                jsonWriter.WriteArrayEnd();
                jsonWriter.WriteObjectEnd();
            }

            jsonWriter.WriteArrayEnd();
            jsonWriter.WriteObjectEnd();

            return sb.ToString();
        }

        public class CharacterItemListJsonObj
        {
            public List<CharacterItemJsonObj> CharacterList { get; set; }
        }

        public class CharacterItemJsonObj
        {
            public int ID { get; set; }
            public List<int> CostumeList { get; set; }
        }
    }
}

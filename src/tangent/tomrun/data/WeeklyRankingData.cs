/*
 * Holds one weekly ranking entry (character, name, score) as read-only values, plus plain
 * string-field classes that mirror JSON payloads for score results and ranking lists.
 */
using UnityEngine;

namespace tangent.tomrun.data
{
    public class WeeklyRankingData
    {
        private int m_nCharacterID;            //! 캐릭터 ID
        public int CharacterID
        {
            get { return m_nCharacterID; }
        }

        private string m_strName;              //! 이름
        public string Name
        {
            get { return m_strName; }
        }
        
        private long m_lScore;                 //! 주간 점수(일별 점수의 총합)
        public long Score
        {
            get { return m_lScore; }
        }

        public WeeklyRankingData(int nCharacterID, string strName, long lScore)
        {
            m_nCharacterID = nCharacterID;
            m_strName = strName;
            m_lScore = lScore;
        }

        public WeeklyRankingData(WeeklyRankingDataFromJson objDataFromJson)
        {
            // The JSON form carries numbers as strings; int.Parse and long.Parse throw on null or
            // non-numeric text, so a malformed entry fails here rather than becoming zero.
            m_nCharacterID = int.Parse(objDataFromJson.CharacterID);
            m_strName = objDataFromJson.Name;
            m_lScore = long.Parse(objDataFromJson.Score);
        }
    }

    public class RegisterScoreResult
    {
        public string DeviceID;
        public string DeviceKey;
        public string Score;
    }

    public class WeeklyRankingInfoFromJson
    {
        public WeeklyRankingDataFromJson MyRankingInfo;
        /// <summary>
        /// Ranking and reward fields stay unparsed strings in this form.
        /// </summary>
        public string PreviousRanking;
        public string RewardItemID;
        public string RewardItemCount;
        public System.Collections.Generic.List<WeeklyRankingDataFromJson> FriendRankingInfoList;
    }

    public class WeeklyRankingDataFromJson
    {
        public string CharacterID;
        public string Name;
        public string Score;
    }
}

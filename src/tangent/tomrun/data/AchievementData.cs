using UnityEngine;
using System;

namespace tangent.tomrun.data
{
    /// <summary>
    /// Achievement 구성 데이터
    /// </summary>
    public class AchievementData : CSV2ClassBase
    {
        public int Index { get; private set; }

        /// <summary>
        /// 이벤트 타입 USERTASK_EVENT_TYPE (USERTASK_EVENT_TYPE.LOGIN, USERTASK_EVENT_TYPE.START_GAME...)
        /// </summary>
        public string EventType { get; private set; }

        /// <summary>
        /// 특정 아이템만 이벤트가 유효한 경우 필터
        /// </summary>
        public string TargetItemIDList { get; private set; }

        /// <summary>
        /// 리셋 타입. 시간으로 리셋이 되지않는 업적은 0
        /// </summary>
        public string ResetEventType { get; private set; }

        /// <summary>
        /// 완료 조건
        /// </summary>
        public string CompleteCountList { get; private set; }

        /// <summary>
        /// 업적 완료시 지급되는 아이템 ID
        /// </summary>
        public string RewardItemID { get; private set; }

        /// <summary>
        /// 업적 완료시 지급되는 아이템의 수량
        /// </summary>
        public string RewardItemCountList { get; private set; }

        /// <summary>
        /// Each entry is the target count for one sub-achievement, in order; the array length sets
        /// how many sub-achievements are built.
        /// </summary>
        public long[] GetCompleteCountList()
        {
            return ConvertToLongList(CompleteCountList);
        }

        public int GetRewardItemID()
        {
            return ItemDataCSV.ConvertItemId(RewardItemID);
        }

        public int[] GetRewardItemCountList()
        {
            return ConvertToIntList(RewardItemCountList);
        }

        /// <summary>
        /// Splits on ';' and drops empty entries, so "10;;20" gives {10, 20} and an empty string
        /// gives an empty array. A non-numeric entry makes Convert throw.
        /// </summary>
        private int[] ConvertToIntList(string _strListValue)
        {
            string[] arrValueSplit = _strListValue.Split(DELIMITER_CHAR_LIST, StringSplitOptions.RemoveEmptyEntries);
            int[] arrIntValue = new int[arrValueSplit.Length];
            for (int i = 0; i < arrValueSplit.Length; ++i)
            {
                arrIntValue[i] = Convert.ToInt32(arrValueSplit[i]);
            }

            return arrIntValue;
        }

        private long[] ConvertToLongList(string _strListValue)
        {
            string[] arrValueSplit = _strListValue.Split(DELIMITER_CHAR_LIST, StringSplitOptions.RemoveEmptyEntries);
            long[] arrValue = new long[arrValueSplit.Length];
            for (int i = 0; i < arrValueSplit.Length; ++i)
            {
                arrValue[i] = Convert.ToInt64(arrValueSplit[i]);
            }

            return arrValue;
        }

        /// <summary>
        /// The same ';' delimiter is used for both count lists, so their entries line up by
        /// position.
        /// </summary>
        private static char[] DELIMITER_CHAR_LIST = new char[] { ';' };
    }

}

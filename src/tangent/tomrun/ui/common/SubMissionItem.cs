/*
 * Fills one row of the sub-mission list from a Mission: description, progress bar and percentage,
 * a completion marker, and either a coin-skip or an ad-skip button. Optional widgets are checked
 * for null, so the same component serves row layouts that lack them. Clicking skip asks
 * MissionManager to skip the mission. On success, or after the not-enough-asset popup closes, the
 * row calls back to its SubMissionList, which reloads every row from the current mission set.
 */
using UnityEngine;
using tangent.tomrun.data;
using UnityEngine.UI;
using tangent.tomrun.item;
using tangent.gamelib.localization;
using tangent.tomrun.ui.popup;

namespace tangent.tomrun.ui.common
{
    public class SubMissionItem : MonoBehaviour
    {
        /// <summary>
        /// Parent list set in the inspector; SetDataList reloads all rows through it.
        /// </summary>
        public SubMissionList m_SubMissionList;
        public Text i_txtDescription;

        // 남은 시간으로 레벨업
        public GameObject i_btnSkipCoin;
        public Text i_txtSkipPrice;

        // 광고로 레벨업
        public GameObject i_btnSkipAD;

        // 완료
        public GameObject i_objClear;

        public Image i_imgProgressBar;
        public Text i_txtProgress;

        public Text i_txtSkipCoin;
        public Text i_txtSkipAD;

        Mission m_SubMission;
    
        public void SetData(Mission objMission)
        {
            m_SubMission = objMission;
            if(null == m_SubMission)
            {
                TLog.Log("SubMission is null");
            }

            string strDescription = objMission.DisplayString;

            long lRemain = objMission.CompleteCount - objMission.ProgressCount;

            i_txtDescription.text = strDescription;

            bool bComplete = objMission.IsComplete;
            // The skip-price text decides whether the skip buttons are handled at all; once the
            // mission is complete both are hidden, otherwise exactly one shows, chosen by
            // eSkipType.
            if (i_txtSkipPrice != null)
            {
                i_txtSkipPrice.text = objMission.SkipPrice.ToString();

                bool bIsADType = objMission.eSkipType == Mission.SkipType.ADS;
                i_btnSkipAD.SetActive(!bComplete && bIsADType);
                i_btnSkipCoin.SetActive(!bComplete && !bIsADType);
            }

            i_objClear.SetActive(bComplete);

            if(i_imgProgressBar != null)
            {
                // Example: progress 3 of 4 gives fill 0.75 and "75%"; the cast to int truncates,
                // so 2 of 3 shows "66%".
                float fProgress = (float)objMission.ProgressCount / (float)objMission.CompleteCount;
                i_imgProgressBar.fillAmount = fProgress;
                i_txtProgress.text = string.Format("{0}%", (int)(fProgress * 100));
            }

            
            if (i_txtSkipCoin != null)
            {
                // Both skip labels use the same localized phrase.
                i_txtSkipCoin.text = LocalizationManager.Instance.GetPhrase("UI", "QUEST_MISSIONS_SKIP").Text;
            }
            
            if (i_txtSkipAD != null)
            {
                i_txtSkipAD.text = LocalizationManager.Instance.GetPhrase("UI", "QUEST_MISSIONS_SKIP").Text;
            }
            

        }

        public void OnClick_Purchase()
        {
            // 스킵하기
            SkipMission();
        }

        // 스킵하기
        private void SkipMission()
        {
            //구입결과 (  성공, 코인이 부족함)
            switch (MissionManager.Instance.SkipMission(m_SubMission, SetDataList))
            {
                // SetDataList is passed to SkipMission as a callback, and on SUCCESS the list is
                // also reloaded here directly.
                case BUY_RESULT_TYPE.SUCCESS:
                    {
                        Debug.LogWarning("Success to purchase skip");
                        SetDataList();
                    }break;
                case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_COIN:
                    {
                        Debug.LogWarning("Not enough coin");

                        // eSkipType is cast to ITEM_PREDEFINED_ID to tell the popup which asset is
                        // short; the popup's result is ignored and the list reloads however it
                        // closes.
                        PopupManager.Instance.i_objNotEnoughAsset.Open((ITEM_PREDEFINED_ID)m_SubMission.eSkipType, m_SubMission.SkipPrice,
                            (NotEnoughAsset.RESULT result) =>
                            {
                                SetDataList();
                            });
                    }
                    break;

                // Handled the same way as the coin case; any other result does nothing.
                case BUY_RESULT_TYPE.FAIL_NOT_ENOUGH_KEY:
                    {
                        Debug.LogWarning("Not enough key");

                        PopupManager.Instance.i_objNotEnoughAsset.Open((ITEM_PREDEFINED_ID)m_SubMission.eSkipType, m_SubMission.SkipPrice,
                        (NotEnoughAsset.RESULT result) =>
                        {
                            SetDataList();
                        });
                    }
                    break;
            }
        }
        
        private void SetDataList()
        {
            m_SubMissionList.SetData();
        }
    }
}

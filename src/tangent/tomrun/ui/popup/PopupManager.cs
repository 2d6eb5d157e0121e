/*
 * Scene-wide access point to the popup components assigned in the editor, published through the
 * static Instance when Awake runs. Awake also registers the curtain call's events, so that field
 * must be assigned. DataClear only sets Instance back to null and leaves the popups untouched.
 */
using UnityEngine;
using tangent.tomrun.ui.lobby.store;


namespace tangent.tomrun.ui.popup
{
    public class PopupManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the most recent Awake; other popups, such as WeeklyEventReward, reach their
        /// sibling popups through it.
        /// </summary>
        public static PopupManager Instance = null;

        public OpenMysteryBox i_objOpenMysteryBox; // 보물상자 열기 팝업
        public AwardReward i_objAwardReward;
        public WeeklyEventReward i_objWeeklyEventReward;
        public Highscore i_objHighscore; // 하이스코어 팝업
        public Store i_objStore; // 상점 팝업
        public NotEnoughAsset i_objNotEnoughAsset; // 자원부족 팝업
        public ConnectBilling i_objConnectBilling;
        public CurtainCall i_objCurtainCall;
        public RankingRewardAni i_objWeeklyRankingReward;
        public LoadingIndicator i_objLoadingIndicator; // 로딩중 UI
        public StorePopup i_objStorePopup;
        public ADRewardPopup i_objADRewardPopup;

        void Awake()
        {
            Instance = this;

            i_objCurtainCall.RegisterEvent();
        }

        public void DataClear()
        {
            Instance = null;
        }
    }
}

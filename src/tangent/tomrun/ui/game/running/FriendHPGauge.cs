/*
 * Exposes one fill-bar image through a static Instance set in Awake; the most recently awakened
 * component wins, and Instance stays null until one has awakened.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.data;
using tangent.tomrun.ui.popup;
using tangent.tomrun.ad;

namespace tangent.tomrun.ui.game.running
{
    public class FriendHPGauge : MonoBehaviour
    {
        #region Singleton
        public static FriendHPGauge Instance = null;
        void Awake()
        {
            Instance = this;
        }
        #endregion

        #region 인스펙터 연결 변수
        public Image i_imgGaugeBar;
        #endregion

        #region 내부 메서드
        public void SetGaugeBar(float fFillAmount)
        {
            i_imgGaugeBar.fillAmount = fFillAmount;
        }        

        #endregion
    }
}

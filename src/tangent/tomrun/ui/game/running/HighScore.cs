/*
 * Shows the run's target score in a label whose box width follows the number of characters,
 * refreshing once in Awake and then at the end of every frame while enabled.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using tangent.gamelib;
using tangent.tomrun.data;
using UnityEngine.UI;

namespace tangent.tomrun.ui.game.running
{
    public class HighScore : MonoBehaviour
    {
        #region 인스펙터 연결 변수
        public RectTransform i_rtfmHighScore;
        public Text i_txtTargetScore;
        #endregion

        private void Awake()
        {
            UpdateUI_HighScore();    
        }

        void OnEnable()
        {
            StartCoroutine(UpdateUI_TargetScore());
        }

        IEnumerator UpdateUI_TargetScore()
        {
            while(true)
            {
                UpdateUI_HighScore();
                yield return new WaitForEndOfFrame();
            }
        }

        void UpdateUI_HighScore()
        {
            const float fDistPerNumberAndUnit = 23f;
            const float fSpaceAtLeft = 20f;
            const float fSpaceAtRight = 22f;

            string strHighScore = GameDataManager.Instance.RunningData.TargetScore.ToString();
            i_txtTargetScore.text = strHighScore;
            int nHighScoreLen = strHighScore.Length;

            // 23 per character plus 42 of padding, e.g. 12345 has 5 characters and gives 23 * 5 +
            // 42 = 157; a minus sign would count as a character.
            float fRectWidth = fDistPerNumberAndUnit * nHighScoreLen + fSpaceAtLeft + fSpaceAtRight;
            i_rtfmHighScore.sizeDelta = new Vector2(fRectWidth, i_rtfmHighScore.sizeDelta.y);
        }
    }
}

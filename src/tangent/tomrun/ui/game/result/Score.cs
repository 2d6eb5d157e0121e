/*
 * Animates the result score. Init shows the run's score with a coin count of zero; if any coins
 * were collected, a coroutine waits a moment and then counts the coins up over a fixed time while
 * adding their score. Init also hooks the lobby-show and start-running events so the counting
 * sound is stopped when the player moves on.
 */
using System.Collections;
using System.Collections.Generic;
using tangent.tomrun.sound;
using tangent.tomrun.data;
using tangent.tomrun.ui.lobby;
using UnityEngine;
using UnityEngine.UI;

namespace tangent.tomrun.ui.game.result
{
    public class Score : MonoBehaviour
    {
        #region 인스펙터 연결 변수
        public Text i_txtScore;
        public Text i_txtCoin;
        #endregion

        #region 속성
        long m_lScore;
        long m_lCoin;
        long m_lCoinScore;
        long m_lScorePerCoin;
        bool m_bPlay = false;

        public float i_fWaitBeforeAddCoinScore = 1.0f;
        public float i_fCoinScoreTime = 2.0f;
        #endregion

        public void Init()
        {
            m_bPlay = false;

            //set Data
            m_lScore = GameDataManager.Instance.RunningData.Score;
            m_lCoin = GameDataManager.Instance.RunningData.Coin;
            m_lCoinScore = GameDataManager.Instance.RunningData.CoinScore;
            m_lScorePerCoin = GameDataManager.Instance.RunningData.ScoreMultiplier_Base;

            //show UI
            SetScore(GameDataManager.Instance.RunningData.Score);
            SetCoin(0);
            if (m_lCoin > 0)
            {
                // StartCoroutine runs only up to the first WaitForSeconds before returning, so
                // setting m_bPlay afterwards still happens before the loop first checks it.
                StartCoroutine(AddCoinScore());
                m_bPlay = true;
            }

            // These handlers are added on every Init call, so the ones from an earlier Init are
            // taken off first.
            LobbyUIManager.Event_OnLobbyMainShow -= StopEffect;
            GameUIManager.OnStartRunning -= StopEffect;
            LobbyUIManager.Event_OnLobbyMainShow += StopEffect;
            GameUIManager.OnStartRunning += StopEffect;
        }

        #region Coin score

        void StopEffect()
        {
            SoundManager.Instance.StopEffect(SoundManager.EFFECT.ScoreCounting);
        }

        IEnumerator AddCoinScore()
        {
            yield return new WaitForSeconds(i_fWaitBeforeAddCoinScore);
            SoundManager.Instance.PlayEffect(SoundManager.EFFECT.ScoreCounting);
            long lScore = 0;
            double dCoin = 0;
            double dCoinScore = 0;
            while (m_bPlay)
            {
                // Coins grow by m_lCoin / i_fCoinScoreTime per second, e.g. 100 coins over 2
                // seconds at 0.02 s frames add 1 coin per frame; the frame that pushes the count
                // past 100 clamps it, shows the full coin score and ends the loop.
                dCoin += m_lCoin * Time.deltaTime / i_fCoinScoreTime;
                if (dCoin > m_lCoin)
                {
                    dCoin = m_lCoin;
                    dCoinScore = (float)m_lCoinScore;
                    m_bPlay = false;
                }
                else
                {
                    dCoinScore = dCoin * m_lScorePerCoin;
                }
                // The per-coin product is capped so the shown score never passes the base score
                // plus the run's coin score.
                if (dCoinScore > m_lCoinScore)
                {
                    dCoinScore = m_lCoinScore;
                }

                lScore = m_lScore + ((long)dCoinScore);

                SetScore(lScore);
                SetCoin((long)dCoin);

                yield return null;
            }
        }

        void SetScore(long lScore)
        {
            string strTxtScore = string.Format("{0:N0}", lScore);
            i_txtScore.text = strTxtScore;
        }

        void SetCoin(long lCoin)
        {
            string strTxtCoin = string.Format("{0:N0}", lCoin);
            i_txtCoin.text = strTxtCoin;
        }

        #endregion
    }
}

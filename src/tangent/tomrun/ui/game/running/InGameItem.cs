/*
 * Runs one slot of the running-item bar. SetData fills in an item's icon, count and callbacks;
 * then either StartPlay counts its duration down on a gauge, or DisablePlay blinks a disabled
 * overlay before hiding. When the countdown ends or is cancelled, the slot either hides at once or
 * first blinks through an inhibit period. It tells its owner through the callbacks whether to drop
 * it from the list now or wait for the inhibit-finished callback. Pause, Resume, SetBlock, Restart
 * and Cancel only set flags that the coroutines read each frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using tangent.tomrun.item;
using tangent.tomrun.resource;
using tangent.tomrun.data;

namespace tangent.tomrun.ui.game.running
{
    public class InGameItem : MonoBehaviour
    {
        public delegate void ON_CANCEL_RUNNING_ITEM(int nID, bool bRemoveImmediate);
        public delegate void ON_EXPIRE_RUNNING_ITEM(int nID, bool bRemoveImmediate);
        public delegate void ON_FINISH_RUNNGIN_ITEM_INHIBIT(int nID);

        #region 속성
        private float m_fDuration;
        private float m_fInhibitTime;
        public Image i_imgIcon;
        public Image i_imgDisable;
        public Image i_imgGauge;
        public Text i_txtRemainCount;

        private ON_CANCEL_RUNNING_ITEM m_fnOnCancelRunningItem;
        private ON_EXPIRE_RUNNING_ITEM m_fnOnExpireRunningItem;
        private ON_FINISH_RUNNGIN_ITEM_INHIBIT m_fnOnFinishInhibitTime;

        private long m_lRemainCount;
        private bool m_bPause;
        private bool m_bRestart;
        private bool m_bCancel;
        private bool m_bBlock;

        
        private int m_nID;
        public int ID { get { return m_nID; } }

        private bool m_bDisable = false;
        public bool IsDisable {  get { return m_bDisable; } }
        #endregion

        public void SetData(int nID, float fDuration, bool bBlock, float fInhibitTime, long lRemainCount,
            ON_CANCEL_RUNNING_ITEM fnOnCancelRunningItem, ON_EXPIRE_RUNNING_ITEM fnOnExpireRunningItem,
            ON_FINISH_RUNNGIN_ITEM_INHIBIT fnOnFinishInhibitTime = null)
        {
            m_nID = nID;
            m_fDuration = fDuration;
            m_bBlock = bBlock;
            m_fInhibitTime = fInhibitTime;
            m_lRemainCount = lRemainCount;
            m_fnOnCancelRunningItem = fnOnCancelRunningItem;
            m_fnOnExpireRunningItem = fnOnExpireRunningItem;
            m_fnOnFinishInhibitTime = fnOnFinishInhibitTime;

            i_txtRemainCount.text = lRemainCount.ToString();
            // A negative count, such as the list's default of -1, hides the count label.
            i_txtRemainCount.gameObject.SetActive(lRemainCount >= 0);

            // resource
            i_imgIcon.sprite = ResourceManager.Instance.GetIcon(nID);
        }

        #region 실행 관련 메서드
        public void StartPlay()
        {
            m_bPause = false;
            m_bRestart = false;
            m_bCancel = false;
            i_imgDisable.gameObject.SetActive(false);
            i_imgGauge.transform.parent.gameObject.SetActive(true);
            StartCoroutine(PlayTimeGauge());
        }

        public void DisablePlay()
        {
            StartCoroutine(DisableItem());
        }

        public void Restart()
        {
            m_bRestart = true;
        }

        public void Cancel()
        {
            m_bCancel = true;
        }

        /// <summary>
        /// Eight toggles 0.3 s apart blink the overlay for about 2.4 s. IsDisable stays true
        /// meanwhile so the list can tell this slot apart, and the cancel callback then asks for
        /// immediate removal.
        /// </summary>
        private IEnumerator DisableItem()
        {
            m_bDisable = true;
            float blinkFrequency = 0.3f;
            int blinkCount = 0;
            int blinkLimit = 8;
            bool ONOFF = true;
            i_imgIcon.gameObject.SetActive(true);
            i_imgGauge.transform.parent.gameObject.SetActive(false);

            while (blinkCount++ < blinkLimit)
            {
                i_imgDisable.gameObject.SetActive(ONOFF = !ONOFF);
                yield return new WaitForSeconds(blinkFrequency);
            }
            Hide();
            m_bDisable = false;
            m_fnOnCancelRunningItem(m_nID, true);
            yield return null;
        }

        IEnumerator PlayTimeGauge()
        {
            yield return null;

            // A duration of zero or less skips the loop and times out right after the first
            // frame's wait.
            float fRemainTime = m_fDuration;

            while (fRemainTime > 0f && !m_bCancel)
            {
                // While the gold pocket flag is set the countdown is frozen, and a pending Restart
                // is held until the flag clears.
                if (GameDataManager.Instance.RunningData.isGoldPocket)
                    yield return null;
                else
                {
                    if (m_bRestart)
                    {
                        m_bRestart = false;
                        fRemainTime = m_fDuration;
                    }

                    if (!m_bPause && !m_bBlock)
                    {
                        fRemainTime -= Time.deltaTime;
                        if (fRemainTime < 0f)
                            fRemainTime = 0f;

                        // Elapsed time goes to the task manager in whole milliseconds, e.g. a
                        // 0.0167 s frame reports 16.
                        int nDeltaTime = (int)(Time.deltaTime * 1000);
                        UserTaskManager.Instance.OnUsingRunningItemDeltaTime(m_nID, nDeltaTime);
                    }
                    // 아이템 사용할 때만 담당
                    i_imgGauge.fillAmount = fRemainTime / m_fDuration;
                    yield return null;
                }
            }

            Timeout();
        }

        public void Pause()
        {
            m_bPause = true;
        }

        public void Resume()
        {
            m_bPause = false;
        }

        public void SetBlock(bool bBlock)
        {
            m_bBlock = bBlock;
        }

        /// <summary>
        /// With a positive inhibit time the slot stays in the owner's list, so bRemoveImmediate is
        /// false and removal comes later from the inhibit-finished callback. Both callbacks are
        /// sent only when an expire callback was supplied.
        /// </summary>
        void Timeout()
        {
            bool bInhibit = false;
            if (m_fInhibitTime > 0f)
            {
                bInhibit = true;
                StartCoroutine(PlayInhibit());
            }
            else
            {
                Hide();
            }

            if (m_fnOnExpireRunningItem != null)
            {
                if (m_bCancel)
                {
                    m_fnOnCancelRunningItem(m_nID, !bInhibit);
                }
                else
                {
                    m_fnOnExpireRunningItem(m_nID, !bInhibit);
                }
            }
        }

        IEnumerator PlayInhibit()
        {
            yield return null;

            i_imgGauge.fillAmount = 0f;

            float fBlinkCycle = 0.5f;
            float fProgressTime = 0f;
            while (fProgressTime < m_fInhibitTime)
            {
                if (!m_bPause && !m_bBlock)
                {
                    fProgressTime += Time.deltaTime;

                    // The icon is hidden for the first half of each one-second cycle and shown for
                    // the second, e.g. hidden at 0.3 s and shown at 0.7 s; pause and block freeze
                    // both the clock and the blink.
                    bool bAppear = ((fProgressTime % (fBlinkCycle * 2f)) > fBlinkCycle);
                    i_imgIcon.gameObject.SetActive(bAppear);
                }
                yield return null;
            }

            FinishInhibit();
            // The icon is made visible again so the slot does not keep a hidden icon when it is
            // reused.
            i_imgIcon.gameObject.SetActive(true);
        }

        void FinishInhibit()
        {
            Hide();

            // Called without a null check, so a positive inhibit time needs a finish callback in
            // SetData.
            m_fnOnFinishInhibitTime(m_nID);
        }

        void Hide()
        {
            gameObject.SetActive(false);
        }
        #endregion
    }
}

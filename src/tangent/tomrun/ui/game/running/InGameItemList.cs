/*
 * Keeps the bar of running items shown during a run, reusing inactive child slots under a grid and
 * tracking the active ones in a list. AddItem restarts an item that is already shown, or fills a
 * free slot and starts its countdown. AddDisableItem fills a slot with a blinking disabled entry.
 * The slots report back through three callbacks, which inform the game UI and the user task
 * manager and remove entries from the list. Pause, resume and block-state events are forwarded to
 * the listed slots.
 */
using System.Collections.Generic;
using UnityEngine;

using tangent.gamelib;
using tangent.tomrun.item;
using tangent.tomrun.data;
using static tangent.tomrun.data.RunningData;
using System.Linq;

namespace tangent.tomrun.ui.game.running
{
    public class InGameItemList : MonoBehaviour
    {
        #region 인스펙터 연결 변수
        public Transform i_tfmGrid;
        #endregion

        #region 속성
        /// <summary>
        /// Null until Reset runs, so Reset must come before adding items and before a pause or
        /// resume event arrives.
        /// </summary>
        List<InGameItem> m_listItem;
        #endregion

        #region 유니티 메서드
        private void Awake()
        {
            GameUIManager.OnPauseRunning += OnPause_Running;
            GameUIManager.OnResumeRunning += OnResume_Running;
            RunningData.Event_OnRunningItemBlock += OnChange_BlockState;
        }

        private void OnDestroy()
        {
            GameUIManager.OnPauseRunning -= OnPause_Running;
            GameUIManager.OnResumeRunning -= OnResume_Running;
            RunningData.Event_OnRunningItemBlock -= OnChange_BlockState;
        }
        #endregion

        public void OnPause_Running()
        {
            foreach(InGameItem objItem in m_listItem)
            {
                objItem.Pause();
            }
        }

        public void OnResume_Running()
        {
            foreach (InGameItem objItem in m_listItem)
            {
                objItem.Resume();
            }
        }

        public void Reset()
        {
            // Deactivating every child frees all slots for the inactive-slot search in AddNewItem
            // and AddDisableItem.
            GameObjectTool.DisableAllChild(i_tfmGrid);

            m_listItem = new List<InGameItem>();
        }

        // 실제로 아이템을 사용할 때 (장애물 제외) 이 메서드를 사용한다.
        // 장애물을 사용할 때에는 AddDisableItem을 사용한다.
        public void AddItem(ITEM_PREDEFINED_ID eID, float fDuration, float fInhibitTime = 0, long lRemainCount = -1)
        {
            AddItem((int)eID, fDuration, fInhibitTime, lRemainCount);
        }

        public void AddItem(int nID, float fDuration, float fInhibitTime = 0, long lRemainCount = -1)
        {
            RunningItemState objState = GameDataManager.Instance.GetRunningItemState(nID);
            // Items with no recorded state start unblocked.
            bool bBlocked = (objState != null) ? objState.IsBlocked : false;
            InGameItem objItem = FindItem(nID);
            // A repeat use of an item already in the list only refills its timer instead of taking
            // a second slot.
            if (objItem != null)
            {
                objItem.Restart();
            }
            else
            {
                AddNewItem(nID, fDuration, bBlocked, fInhibitTime, lRemainCount);
            }
        }

        public void AddDisableItem(ITEM_PREDEFINED_ID eID, float fDuration, float fInhibitTime = 0, long lRemainCount = -1)
        {
            // Skipped when any slot with this ID is already listed; with no free slot it also does
            // nothing, unlike AddNewItem.
            if (ExistDisableItem((int)eID) || FindItem((int)eID) != null)
                return;
            
            GameObject objGrid = GameObjectTool.FindFirstSelfInactiveChild(i_tfmGrid);
            if (objGrid != null)
            {
                InGameItem objItem = objGrid.GetComponent<InGameItem>();
                objGrid.SetActive(true);
                // Insert to the first place.
                objGrid.transform.SetAsFirstSibling();
                // Disabled entries are always created blocked.
                objItem.SetData((int)eID, fDuration, true, fInhibitTime, lRemainCount, OnCancelRunningItem, OnExpireRunningItem, OnFinishInhibitTime);
                m_listItem.Add(objItem);
                objItem.DisablePlay(); // must be placed after added into list;
            }
        }

        private void AddNewItem(int nID, float fDuration, bool bBlocked, float fInhibitTime = 0, long lRemainCount = -1)
        {
            GameObject objGrid = GameObjectTool.FindFirstSelfInactiveChild(i_tfmGrid);
            if (objGrid != null)
            {
                InGameItem objItem = objGrid.GetComponent<InGameItem>();
                objGrid.SetActive(true);
                // Insert to the first place.
                objGrid.transform.SetAsFirstSibling();
                objItem.SetData(nID, fDuration, bBlocked, fInhibitTime, lRemainCount, OnCancelRunningItem, OnExpireRunningItem, OnFinishInhibitTime);
                objItem.StartPlay();
                m_listItem.Add(objItem);
                // Paired with OnEndUsingRunningItem in the cancel and expire callbacks.
                UserTaskManager.Instance.OnStartUsingRunningItem(nID);
            }
            else
            {
                // Debug.Break pauses play mode in the editor; the item is not shown.
                Debug.LogError("no more slot for in-game item");
                Debug.Break();
            }
        }

        public void CancelItem(ITEM_PREDEFINED_ID eID)
        {
            CancelItem((int)eID);
        }

        public void CancelItem(int nID)
        {
            // Cancelling an ID that is not in the list logs an error and pauses the editor.
            InGameItem objItem = FindItem(nID);
            if (objItem != null)
                objItem.Cancel();
            else
            {
                Debug.LogError("There's no running item to cancel : " + nID);
                Debug.Break();
            }
        }

        public void PauseItem(ITEM_PREDEFINED_ID eID)
        {
            PauseItem((int)eID);
        }
        
        public void PauseItem(int nID)
        {
        }

        private InGameItem FindItem(int nID)
        {
            foreach(InGameItem objItem in m_listItem)
            {
                if (objItem.ID == nID)
                    return objItem;
            }
            return null;
        }

        private bool ExistDisableItem(int nID)
        {
            return m_listItem.Exists(obj => obj.IsDisable && obj.ID == nID);
        }

        /// <summary>
        /// Removes the first match; an ID that is not in the list leaves the list unchanged.
        /// </summary>
        private void RemoveItem(int nID)
        {
            InGameItem objRemoveItem = FindItem(nID);
            m_listItem.Remove(objRemoveItem);
        }

        #region InGameIem Action Event (When did item finishes the action)
        /// <summary>
        /// Invoked when a usable item get out(e.g. Shoe is expired, Magnet is expired)
        /// </summary>
        /// <param name="nID">Identifier of item</param>
        /// <param name="bRemoveImmediate">if the value is true, remove the item from item list immediately</param>
        public void OnCancelRunningItem(int nID, bool bRemoveImmediate)
        {
            // The task manager is told false here and true on expiry, which separates cancelled
            // use from expired use.
            if (bRemoveImmediate)
            {
                RemoveItem(nID);
            }

            // manage user task
            UserTaskManager.Instance.OnEndUsingRunningItem(nID, false);
        }

        /// <summary>
        /// The expiry is passed on to the game UI whether or not the entry is removed now.
        /// </summary>
        public void OnExpireRunningItem(int nID, bool bRemoveImmediate)
        {
            // 아이템이 소모됨을 게임 매니저로 전달
            GameUIManager.Instance.ExpireRunningItem(nID);

            if (bRemoveImmediate)
            {
                RemoveItem(nID);
            }

            //manage user task
            UserTaskManager.Instance.OnEndUsingRunningItem(nID, true);
        }

        public void OnFinishInhibitTime(int nID)
        {
            // Removal always happens here, completing the removal that Timeout deferred by passing
            // bRemoveImmediate as false.
            GameUIManager.Instance.FinishInhibitItem(nID);
            RemoveItem(nID);
        }

        public void OnChange_BlockState(int nID, bool bBlocked)
        {
            // Block changes for IDs not in the list are ignored; an item added later reads its
            // block state in AddItem.
            InGameItem objItem = FindItem(nID);
            if (objItem != null)
            {
                objItem.SetBlock(bBlocked);
            }
        }
        #endregion
    }
}

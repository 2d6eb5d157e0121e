/*
 * Builds one WingToggleItem per vehicle data entry by cloning a template object under this
 * transform. It keeps the created controllers in a list, so SelectWingForce can find one by
 * vehicle ID and switch its toggle on.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using tangent.gamelib;
using tangent.tomrun.data;
using System.Collections.Generic;

namespace tangent.tomrun.ui.lobby.character_setting
{
    public class WingList : MonoBehaviour
    {
        public GameObject i_objWingToggleItem;

        private List<WingToggleItem> m_listItem = new List<WingToggleItem>();

        private int m_nSelectedWingID = 0;


        public void Init()
        {
            Transform tfmThis = transform;
            // Old children and their list entries are removed before the new toggles are created.
            GameObjectTool.RemoveAllChild(tfmThis);
            m_listItem.Clear();

            foreach (var data in VehicleDataManager.Instance.GetVehicleDataList())
            {
                // Data is set before the clone is activated and parented, and SetData already
                // turns the toggle on when this is the current vehicle.
                GameObject objItem = UnityEngine.Object.Instantiate(i_objWingToggleItem);
                WingToggleItem itemController = objItem.GetComponent<WingToggleItem>();
                itemController.SetData(data);
                objItem.SetActive(true);
                objItem.transform.SetParent(tfmThis);
                // Scale and position are reset after parenting, so each clone starts from the same
                // local state for the layout.
                objItem.transform.localScale = Vector3.one;
                objItem.transform.localPosition = Vector3.zero;
                m_listItem.Add(itemController);
            }
        }

        public void SelectWingForce(int nWingID)
        {
            // Returns the first toggle whose ID matches; when none matches, the call only logs a
            // warning and changes nothing.
            WingToggleItem item = m_listItem.Find((wingItem) =>
            {
                return wingItem.Data.ID == nWingID;
            });
            if(item == null)
            {
                TLog.LogWarning("SelectWingForce failed");
                return;
            }

            item.Select(true);
        }
    }
}

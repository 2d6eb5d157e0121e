/*
 * Base component for the notification popups, plus the data type whose SetData override fills a
 * popup and returns it.
 */
using UnityEngine;

namespace tangent.tomrun.ui.popup
{
    public class TopNotification : MonoBehaviour
    {
        public float i_fTop_Y;
        public float i_fBottom_Y;
        public float i_fMoveTime;
        public float i_fWaitTime;
    }

    public class TopNotificationData
    {
        /// <summary>
        /// This base version returns null; the nested data classes in the popups override it.
        /// </summary>
        public virtual TopNotification SetData()
        {
            return null;
        }
    }
}

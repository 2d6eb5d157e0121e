/*
 * An empty MonoBehaviour with no behaviour of its own.
 */
using UnityEngine;

namespace tangent.tomrun.notification
{
    public class NotificationManager : MonoBehaviour
    {
    }
}

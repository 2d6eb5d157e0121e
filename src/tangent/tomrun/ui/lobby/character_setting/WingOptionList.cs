/*
 * Declares an empty component with no fields or behavior.
 */
using UnityEngine;

namespace tangent.tomrun.ui.lobby.character_setting
{
    public class WingOptionList : MonoBehaviour
    {
 
    }
}

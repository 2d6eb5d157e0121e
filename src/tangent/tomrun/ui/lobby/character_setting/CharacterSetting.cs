/*
 * Character settings tab manager; its Awake does no work.
 */
using UnityEngine;

namespace tangent.tomrun.ui.lobby.character_setting
{
    public class CharacterSetting : TabManager
    {
        void Awake()
        {
            
        }
    }
}

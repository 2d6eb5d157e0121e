/*
 * Keeps at most one character model and hands it back to the resource manager with this component
 * as owner; SetModel and the pre-disable hook both go through Clear, which does nothing when no
 * model is held.
 */
using UnityEngine;
using System;
using tangent.tomrun.resource;

namespace tangent.tomrun.ui.lobby.character_setting
{
    public class UICharacterDisplay : MonoBehaviour, INeedOnPreDisabled
    {
        private static Vector3 MODEL_DEFAULT_LOCAL_SCALE = new Vector3(2f, 2f, 2f);

        private GameObject m_characterModelCurrent;

        private static System.Random animationRandom = new System.Random();

        public void SetModel(int _idCharacter, int _idCostume)
        {
            Clear();
        }

        public void OnPreDisabled()
        {
            Clear();
        }

        public void Clear()
        {
            if (m_characterModelCurrent != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_characterModelCurrent);
                // Nulling the reference keeps a second Clear from releasing the same model twice.
                m_characterModelCurrent = null;
            }
        }
    }

}

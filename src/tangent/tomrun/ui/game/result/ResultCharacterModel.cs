/*
 * Shows the current character in its current costume on the result screen: enabling the object
 * acquires a model from the resource manager, parents it here and plays an idle animation, and
 * OnPreClose gives the model back.
 */
using tangent.tomrun.resource;
using tangent.tomrun.data;
using tangent.tomrun.ui.lobby;
using UnityEngine;

namespace tangent.tomrun.ui.game.result
{
    public class ResultCharacterModel : MonoBehaviour
    {
        GameObject m_characterModel;

        private void OnEnable()
        {
            OnShowTweenComplete();
        }

        #region 공개 메서드

        public void OnShowTweenComplete()
        {
            ResourceManager.Instance.DispatchUIStartUsingCharacterModelsEvent();
            m_characterModel = ResourceManager.Instance.AcquireUICharacterModel
                (this, MyInfo.Instance.CurrentCharacterID, MyInfo.Instance.CurrentCostumeID);
            m_characterModel.transform.SetParent(transform, false);

            m_characterModel.SetActive(true);
            m_characterModel.GetComponent<Animator>().Play("idle6");
        }

        public void OnPreClose()
        {
            if (m_characterModel != null)
            {
                ResourceManager.Instance.ReleaseCharacterModel(this, m_characterModel);
                m_characterModel = null;
            }

            // The end event is dispatched even when no model is held, pairing it with the start
            // event sent on each enable.
            ResourceManager.Instance.DispatchUIEndUsingCharacterModelsEvent();
        }

        #endregion
    }
}

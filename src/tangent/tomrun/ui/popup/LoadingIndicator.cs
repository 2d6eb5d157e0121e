/*
 * Shows or hides a loading overlay by toggling its GameObject; the flag lets Awake hide it at load
 * unless Open has already activated it.
 */
using UnityEngine;
using UnityEngine.UI;


namespace tangent.tomrun.ui.popup
{
    public class LoadingIndicator : MonoBehaviour
    {
        private bool m_bOpened = false;

        void Awake()
        {
            if (!m_bOpened)
                gameObject.SetActive(false);
        }

        public void Open()
        {
            m_bOpened = true;
            gameObject.SetActive(true);
        }

        public void Close()
        {
            m_bOpened = false;
            gameObject.SetActive(false);
        }
    }
}

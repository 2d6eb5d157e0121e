/*
 * Lets the player pick a game language from the list LocalizationManager reports, then saves the
 * choice and reloads through the "Restart" scene. The popup registers with BackButtonHandler when
 * opened and unregisters when closed. SetUI creates row objects on demand and reuses them on later
 * opens. The static selectLanguageHandler delegate routes a chosen LanguageItem back to
 * OnSelectLanguage.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.tomrun.data;
using UnityEngine.SceneManagement;

namespace tangent.tomrun.ui.popup
{
    public class SelectLanguagePopup : MonoBehaviour, BackButtonHandler.IBackButtonReceiver
    {
        /// <summary>
        /// The delegate is static, so a selection can be reported without a reference to this
        /// popup, and every live instance subscribed in Awake receives it.
        /// </summary>
        public delegate void SelectLanaguage(LanguageItem languageItem);
        public static SelectLanaguage selectLanguageHandler;

        //=================================================================================================

        //External References
        public GameObject i_objLanguageHolder;      //  LanguageController Holder
        public GameObject i_objLanguageItem;

        /// <summary>
        /// Grows to match the language count and is never trimmed; row i pairs with the i-th
        /// language name.
        /// </summary>
        List<LanguageItem> m_languageList = new List<LanguageItem>();
        //===================================================================

        //=================================================================================================

        private void Awake()
        {
            // Subscribed here and removed in OnDestroy, so a destroyed popup is not called.
            selectLanguageHandler += OnSelectLanguage;

            // Starts hidden until Open is called.
            this.gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            selectLanguageHandler -= OnSelectLanguage;
        }

        public void Open()
        {
            BackButtonHandler.Instance.Push(this, false);

            this.gameObject.SetActive(true);

            SetUI();
            
        }

        public void Close()
        {
            BackButtonHandler.Instance.Pop(this);

            CloseForce();
        }

        public void CloseForce()
        {
            this.gameObject.SetActive(false);
        }

        public void OnClick_BackButton()
        {
            Close();
        }

        public void OnClick_Close()
        {
            Close();
        }

        void SetUI()
        {
            string[] strList = LocalizationManager.Instance.GetLanguageList();

            int nLanguageListCount = strList.Length;
            int nPrevLanguageItemCount = m_languageList.Count;
            // Only the shortfall is instantiated: with 3 rows already made and 5 languages, 2 are
            // added.
            if( nPrevLanguageItemCount < nLanguageListCount)
            {

                for (int i=0; i< nLanguageListCount - nPrevLanguageItemCount; ++i)
                {
                    GameObject dummyLanguageItem = GameObject.Instantiate(i_objLanguageItem);
                    dummyLanguageItem.transform.SetParent(i_objLanguageHolder.transform);
                    dummyLanguageItem.transform.localPosition = Vector3.zero;
                    dummyLanguageItem.transform.localScale = Vector3.one;
                    LanguageItem dummyLanguageItemComp = dummyLanguageItem.GetComponent<LanguageItem>();
                    m_languageList.Add(dummyLanguageItemComp);
                }
            }

            for (int i = 0; i < m_languageList.Count; ++i)
            {
                // string.Compare is case-sensitive here. The row whose name equals the current
                // language is set to Enable and all others to Disable.
                if( string.Compare(LocalizationManager.Instance.Language, strList[i]) == 0 )
                {
                    m_languageList[i].SetUI(LanguageItem.State.Enable, strList[i]);
                }
                else
                {
                    m_languageList[i].SetUI(LanguageItem.State.Disable, strList[i]);
                }
            }
        }

        void OnSelectLanguage(LanguageItem languageItem)
        {
            // Finds the chosen row by reference, then updates every row's button state to match.
            int objIndex = m_languageList.FindIndex(i => i == languageItem);
            for(int i=0; i< m_languageList.Count; ++i)
            {
                if( i == objIndex)
                {
                    m_languageList[i].StateButton(LanguageItem.State.Enable);
                }
                else
                {
                    m_languageList[i].StateButton(LanguageItem.State.Disable);
                }
            }

            string currentLanguageText = m_languageList[objIndex].currentLanguageText;
            // The choice is saved under the "SelectLanguage" key before the reload starts.
            tangent.tomrun.data.PlayerPrefsManager.Instance.SetString("SelectLanguage", currentLanguageText);

            // Unsubscribing before the reload stops further selections, made in the frames before
            // the scene swaps, from reaching this handler again.
            selectLanguageHandler -= OnSelectLanguage;

            SceneManager.LoadScene("Restart");
        }
    }
}

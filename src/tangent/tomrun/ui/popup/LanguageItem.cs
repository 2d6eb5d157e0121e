/*
 * One row in a language list, showing a language name in either an enabled or disabled look.
 * Selecting it asks for confirmation and, on OK, passes itself to SelectLanguagePopup's static
 * handler.
 */
using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;


namespace tangent.tomrun.ui.popup
{
    public class LanguageItem : MonoBehaviour
    {
        public enum State
        {
            Enable,
            Disable
        }

        public GameObject i_objEnable;
        public Text i_txtEnable;
        public GameObject i_objDisable;
        public Text i_txtDisable;

        public string currentLanguageText;

        public void SetUI(State state, string strLanguage)
        {
            StateButton(state);
            // The raw language key is kept here and is also the key used to look up the display
            // name below.
            currentLanguageText = strLanguage;

            string strLanguageName = LocalizationManager.Instance.GetPhrase_Language("UI", "SETTING_LANGUAGE", strLanguage).Text;
            // Both visual states get the same localized name, so switching state never needs a
            // text update.
            i_txtEnable.text = i_txtDisable.text = strLanguageName;
        }

        public void OnClick_Select()
        {
            // The confirmation text is formatted with the stored key, not the localized display
            // name.
            string strMessage = string.Format(LocalizationManager.Instance.GetPhrase("UI", "SETTING_LANGUAGE_SELECT_CONFIRM").Text, currentLanguageText);

            ConfirmPopup.Instance.Open("NOTICE", strMessage, (ConfirmPopup.RESULT result) =>
            {
                if (result == ConfirmPopup.RESULT.OK)
                    SelectLanguagePopup.selectLanguageHandler(this);
            }, ConfirmPopup.BUTTON_TYPE.CANCEL_OK, false, false);
        }

        public void StateButton(State state)
        {
            // Exactly one of the two objects is active for either enum value.
            i_objEnable.SetActive(state == State.Enable);
            i_objDisable.SetActive(state == State.Disable);
        }
    }
}

using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.tomrun.localization;

namespace tangent.tomrun.ui.lobby.character_setting
{
    /// <summary>
    /// Sets the localized awards title once, guarded by the inherited flag m_bLocalized.
    /// </summary>
    public class TabAchievement : TabWindow
    {
        public Text i_txtTitle;

        void Awake()
        {
            if (m_bLocalized == false)
            {
                this.i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_TITLE").Text; 

                m_bLocalized = true;
            }
        }
    }
}

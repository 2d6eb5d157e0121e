using UnityEngine;
using UnityEngine.UI;
using tangent.gamelib.localization;
using tangent.tomrun.localization;

namespace tangent.tomrun.ui.lobby.character_setting
{
    /// <summary>
    /// Sets the localized awards title once, guarded by the inherited flag vd.
    /// </summary>
    public class TabAchievement : TabWindow
    {
        public Text i_txtTitle;

        void Awake()
        {
            if (vd == false)
            {
                this.i_txtTitle.text = LocalizationManager.Instance.GetPhrase("UI", "AWARDS_TITLE").Text; 

                vd = true;
            }
        }
    }
}

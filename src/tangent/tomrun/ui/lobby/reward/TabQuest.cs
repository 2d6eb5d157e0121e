using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.localization ;
using tangent.tomrun.data ;

namespace tangent.tomrun.ui.lobby.reward
{
	/// <summary>
	/// Quest tab that sets its localized titles once.
	/// </summary>
	public class TabQuest : TabWindow
	{
		public Text i_txtTitle ;
		public Text i_txtDailyQuest ;

		void Awake ()
		{
			// m_bLocalized is declared outside this class. The guard keeps the titles from being set again
			// once it is true.
			if ( !m_bLocalized )
			{
				i_txtTitle.text = LocalizationManager.Instance.GetPhrase( "UI",  "QUEST_TITLE" ).Text;
				i_txtDailyQuest.text = LocalizationManager.Instance.GetPhrase( "UI",  "QUEST_DAILY_QUEST" ).Text;

				m_bLocalized = true ;
			}
		}
	}
}

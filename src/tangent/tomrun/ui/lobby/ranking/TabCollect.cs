/*
 * Tab window that sets its title text to the fixed string "Collect" each time it opens.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.localization ;
using tangent.tomrun.data ;
using tangent.tomrun.data.collection ;

namespace tangent.tomrun.ui.lobby.ranking
{
	public class TabCollect : TabWindow
	{
		public Text i_txtTitle ;

		protected override void OnOpen ()
		{
			i_txtTitle.text = "Collect" ;
		}
	}
}

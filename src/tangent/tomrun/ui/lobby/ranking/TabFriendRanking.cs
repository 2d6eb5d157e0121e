/*
 * Friend ranking tab window whose OnOpen override does nothing when opened.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.localization ;
using tangent.tomrun.data ;
using tangent.tomrun.data.rank ;

namespace tangent.tomrun.ui.lobby.ranking
{
	public class TabFriendRanking : TabWindow
	{
		protected override void OnOpen ()
		{

		}
	}
}

/*
 * Achievement tab window that adds no members to TabWindow.
 */
using UnityEngine;
using UnityEngine.UI;

using tangent.gamelib.localization ;
using tangent.tomrun.data ;

namespace tangent.tomrun.ui.lobby.reward
{
	public class TabAchievement : TabWindow
	{

	}
}

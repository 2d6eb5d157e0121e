/*
 * World ranking tab window with an empty OnOpen override.
 */
using UnityEngine;

using tangent.tomrun.data.rank ;

namespace tangent.tomrun.ui.lobby.ranking
{
	public class TabWorldRanking : TabWindow
	{
		protected override void OnOpen ()
		{

		}
	}
}

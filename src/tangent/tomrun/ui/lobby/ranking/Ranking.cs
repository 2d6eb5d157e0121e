/*
 * Ranking screen component that adds nothing to TabManager.
 */
using UnityEngine;

namespace tangent.tomrun.ui.lobby.ranking
{
	public class Ranking : TabManager
	{
	
	}
}

/*
 * Store screen component adding nothing to TabManager.
 */
using UnityEngine;

namespace tangent.tomrun.ui.lobby.store
{
	public class Store : TabManager
	{
	
	}
}

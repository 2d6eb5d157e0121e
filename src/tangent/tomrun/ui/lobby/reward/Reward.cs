using UnityEngine;

namespace tangent.tomrun.ui.lobby.reward {
	/// <summary>
	/// Reward screen whose tab switching comes from TabManager.
	/// </summary>
	public class Reward : TabManager {
	
		// Use this for initialization
		void Awake () {
	
		}
	
	}
}
